/*
 * Drives the form end to end without dialogs: Convert makes a fresh temp output folder, gives the
 * manager the picture paths and that folder, and calls the convert handler directly. Pictures come
 * from a Pictures folder beside the test assembly. The test checks attributes of the written XML,
 * including a tooltip with quotes, an ampersand and angle brackets, and checks that a file that is
 * not a picture is logged and counted as the only error while the good picture is still written.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace WinCC_Exporter.Tests
{
    public class ConversionTests
    {
        // converts the pictures as the window's button does, once they and a new output folder are chosen
        internal static Graphical_XML_Converter Convert(out string output, params string[] pictures)
        {
            // A random name under the temp path keeps runs apart; each test deletes the folder
            // when it ends.
            output = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(output);
            Graphical_XML_Converter form = new Graphical_XML_Converter();
            form.exportManagement.SetPDLFilesnames(pictures);
            form.exportManagement.OutputFolder = output;
            // Calling the handler directly ignores the button's Enabled state.
            form.btnConvert_Click(form, EventArgs.Empty);
            return form;
        }

        internal static string Picture(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pictures", name);
        }

        internal static XElement ReadDisplay(string output, string name)
        {
            return XElement.Load(Path.Combine(output, name));
        }

        [Fact]
        public void WritesPictureAndLogsFileThatIsNotOne()
        {
            Graphical_XML_Converter form = Convert(out string output, Picture("Overview.pdl"), Picture("NotAPicture.pdl"));

            XElement display = ReadDisplay(output, "Overview.xml");
            // The name attribute keeps the .pdl extension, although the file is written as
            // Overview.xml.
            Assert.Equal(new[] { "Overview.pdl", "800", "600", "16777215" },
                new[] { "name", "Width", "Height", "BackColor" }.Select(a => (string)display.Attribute(a)));
            XElement[] objects = display.Elements("HMIObject").ToArray();
            // Expected in the order the objects appear in the picture, so an index below refers to
            // a single object.
            Assert.Equal(new[] { "HMIRectangle", "HMIIOField", "HMIIOField", "HMIButton", "HMIButton" }, objects.Select(o => (string)o.Attribute("objtype")));
            Assert.Equal(new[] { "Tank", "20", "40", "200", "300", "Füllstand \"T1\" & <Zulauf>" },
                new[] { "ObjectName", "Left", "Top", "Width", "Height", "ToolTipText" }.Select(a => (string)objects[0].Attribute(a)));
            Assert.Equal("Tank_Level", (string)objects[1].Attribute("OutputValueVarName"));
            Assert.Equal("return GetTagFloat__Tank_Volume__;", (string)objects[2].Attribute("OutputValueVarName"));
            Assert.Equal("Pumps", (string)objects[3].Attribute("Action"));
            Assert.Equal("Boiler", (string)objects[4].Attribute("Action"));

            // Matched literally, including the spelling and the file name without its extension.
            Assert.Contains("ERROR wirteXMLFILE 2: NotAPicture", form.txtLog.Text);
            // Exactly one error: the valid picture adds none.
            Assert.Equal(1, form.exportManagement.countErrors);
            Directory.Delete(output, true);
        }
    }
}
