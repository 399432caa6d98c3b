// Stand-in for WinCC Graphics Designer's COM API (grafexe), a host program that can't be had here.
// It is not Graphics Designer: Documents.Open reads a picture from the plain XML format in README.md,
// and Export writes an EMF that holds only the selected objects' bounds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace grafexe
{
    public enum HMIOpenDocumentType { hmiODTOpenForRead }
    public enum HMIImportExportType { hmiRIT_EMF }

    public class Application
    {
        // one Graphics Designer serves every Application: the documents it has open
        internal static List<Document> openDocuments = new List<Document>();

        public Documents Documents { get; } = new Documents();

        public Document ActiveDocument
        {
            get { return openDocuments.LastOrDefault(); }
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Documents
    {
        public Document Open(string path, HMIOpenDocumentType openType)
        {
            XElement picture;
            try
            {
                picture = XElement.Load(path);
            }
            catch (Exception ex)
            {
                throw new COMException("Could not open '" + path + "': " + ex.Message);
            }
            if (picture.Name != "Document")
                throw new COMException("'" + path + "' is not a picture");
            Document doc = new Document(Path.GetFileName(path), picture);
            Application.openDocuments.Add(doc);
            return doc;
        }
    }

    public interface IHMIDocument
    {
        string Name { get; }
        HMISelectedObjects Selection { get; }
        void Export(HMIImportExportType exportType, string file);
    }

    public class Document : IHMIDocument
    {
        public string Name { get; }
        public HMISelectedObjects Selection { get; }
        public HMIProperty Width { get; }
        public HMIProperty Height { get; }
        public HMIProperty BackColor { get; }
        public List<HMIObject> HMIObjects { get; } = new List<HMIObject>();

        internal Document(string name, XElement picture)
        {
            Name = name;
            Selection = new HMISelectedObjects(this);
            Width = new HMIProperty("Width", (string)picture.Attribute("Width"));
            Height = new HMIProperty("Height", (string)picture.Attribute("Height"));
            BackColor = new HMIProperty("BackColor", (string)picture.Attribute("BackColor"));
            foreach (XElement obj in picture.Elements("HMIObject"))
                HMIObjects.Add(new HMIObject(this, obj));
        }

        public void Close()
        {
            Application.openDocuments.Remove(this);
        }

        // Writes the selected objects as an EMF of a header and an end record: their bounds, no drawing.
        public void Export(HMIImportExportType exportType, string file)
        {
            int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
            foreach (HMIObject obj in HMIObjects.Where(o => o.Selected))
            {
                left = Math.Min(left, obj.Number("Left"));
                top = Math.Min(top, obj.Number("Top"));
                right = Math.Max(right, obj.Number("Left") + obj.Number("Width") - 1);
                bottom = Math.Max(bottom, obj.Number("Top") + obj.Number("Height") - 1);
            }
            // EMR_HEADER: bounds in pixels, frame in 0.01 mm of a 1000 x 1000 pixel, 254 x 254 mm device;
            // signature " EMF", version, file size, 2 records, 1 handle; then EMR_EOF
            int[] records = { 1, 88, left, top, right, bottom, left * 254 / 10, top * 254 / 10, right * 254 / 10, bottom * 254 / 10,
                0x464D4520, 0x10000, 108, 2, 1, 0, 0, 0, 1000, 1000, 254, 254,
                14, 20, 0, 16, 20 };
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
            {
                foreach (int value in records)
                    writer.Write(value);
            }
        }
    }

    public class HMISelectedObjects
    {
        private Document doc;

        internal HMISelectedObjects(Document document)
        {
            doc = document;
        }

        public void DeleteAll()
        {
            foreach (HMIObject obj in doc.HMIObjects)
                obj.Selected = false;
        }
    }
}
