/*
 * Converts Symbols.pdl and checks the images written beside the XML: a 40 × 30 PNG for a symbol, a
 * file name with "&" replaced by "_" for the MOTOR&FAN type, and a name prefixed with the
 * picture's name for a graphic object. It also checks line coordinates and expects exactly one
 * error from an object that cannot be exported. It then runs the conversion again into the same
 * folder and checks that the type attribute still holds the original name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace WinCC_Exporter.Tests
{
    public class ImageTests
    {
        [Fact]
        public void WritesImagesOfSymbolsAndGraphicObjectsAndLineCoordinates()
        {
            Graphical_XML_Converter form = ConversionTests.Convert(out string output, ConversionTests.Picture("Symbols.pdl"));

            XElement[] objects = ConversionTests.ReadDisplay(output, "Symbols.xml").Elements("HMIObject").ToArray();
            Assert.Equal("Pump.png", (string)objects[0].Attribute("imagefile"));
            using (Image pump = Image.FromFile(Path.Combine(output, "Pump.png")))
            {
                Assert.Equal(ImageFormat.Png, pump.RawFormat);
                // The grafexe stub writes inclusive EMF bounds (Left + Width − 1), and the emf2wmf
                // stub adds one back, so an object 40 wide and 30 high keeps that size.
                Assert.Equal(new Size(40, 30), pump.Size);
            }
            Assert.Equal("Tank_Valve", (string)objects[1].Attribute("LinkDestination"));
            // Two ampersands are expected as written, with no escaping or replacement in the
            // attribute.
            Assert.Equal("Damper_Open && Damper_Ready", (string)objects[2].Attribute("LinkDestination"));
            // Only the file name is changed: the type attribute keeps the ampersand.
            Assert.Equal(new[] { "MOTOR&FAN", "MOTOR_FAN.png" }, new[] { "type", "imagefile" }.Select(a => (string)objects[3].Attribute(a)));
            Assert.True(File.Exists(Path.Combine(output, "MOTOR_FAN.png")));
            // the graphic object Sketch has no bounds to export: it fails, and the objects after it are still written
            Assert.Equal("10/20;110/20", (string)objects[5].Attribute("coordinates"));
            Assert.Equal("Symbols_Logo.png", (string)objects[6].Attribute("imagefile"));
            Assert.True(File.Exists(Path.Combine(output, "Symbols_Logo.png")));
            Assert.Equal(1, form.exportManagement.countErrors);

            // A second run over the same output must still write the original type name rather
            // than the file-safe one.
            form.btnConvert_Click(form, EventArgs.Empty);
            Assert.Equal("MOTOR&FAN", (string)ConversionTests.ReadDisplay(output, "Symbols.xml").Elements("HMIObject").ElementAt(3).Attribute("type"));
            Directory.Delete(output, true);
        }
    }
}
