/*
 * Converts a set of WinCC picture files into XML descriptions by driving the graphics designer
 * through its COM automation interface. SetPDLFilesnames fills a name-to-path map, and
 * WriteXMLFile then walks it: for each file it opens the picture read-only, writes a Display
 * element and passes each object to readStandardObject. That method writes the object's properties
 * as attributes. For customized objects it records their type in CurrentObjectList and calls
 * createSymbols, which exports the symbol as EMF and turns it into WMF and PNG images through
 * emf2wmf.exe and System.Drawing. Failures are logged to the form and counted in countErrors
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text.RegularExpressions;

using grafexe;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;

namespace WinCC_Exporter
{
    class WinCCExportManagement
    {
        /// <summary>
        /// Running total of failures logged by the methods below; nothing here resets it, so it
        /// keeps growing across calls to WriteXMLFile.
        /// </summary>
        public int countErrors = 0;
        private Graphical_XML_Converter myForm;
        /// <summary>
        /// Name/type pairs of hosted customized objects in the current picture; cleared at the
        /// start of each file and filled while properties are read, before createSymbols looks an
        /// object up by name.
        /// </summary>
        private List<HostedCustomObject> CurrentObjectList = new List<HostedCustomObject>();
        /// <summary>
        /// Keyed by file name without directory and extension, valued by the full path; keys must
        /// be unique, so two paths ending in the same file name make Add throw.
        /// </summary>
        private Dictionary<string, string> listpdlFileNames = new Dictionary<string, string>();
        private string outputFolder = string.Empty;
        /// <summary>
        /// Type name last resolved by createSymbols; it carries over between objects, so an object
        /// whose name matches no entry in CurrentObjectList reuses the previous object's type for
        /// its image files.
        /// </summary>
        private string typename = string.Empty;

        public WinCCExportManagement(Graphical_XML_Converter _myForm)
        {
            myForm = _myForm;
        }

        /// <summary>
        /// Splits each path on either slash and drops the last four characters of the final
        /// segment, e.g. "C:\pics\Tank1.pdl" gives key "Tank1". A name shorter than four characters
        /// makes Remove throw; since the map is cleared first, that leaves it only partly filled.
        /// </summary>
        public void SetPDLFilesnames(string[] FileNames)
        {
            Regex r = new Regex(@"[\\/]");
            listpdlFileNames.Clear();
            foreach (string s in FileNames)
            {
                string[] substrings = r.Split(s);
                string lastsubstring = substrings[substrings.Length - 1];
                //  remove '.pdl' at the end of the substring
                string hfname = lastsubstring.Remove(lastsubstring.Length - 4);
                listpdlFileNames.Add(hfname, s);
            }

        }
        public string OutputFolder
        {
            get { return outputFolder; }
            set { outputFolder = value; }
        }
        /// <summary>
        /// Returns false only if closing already open documents or the final cleanup fails; a
        /// failing file is logged, counted and skipped so the rest of the batch still runs.
        /// </summary>
        public bool WriteXMLFile()
        {
            myForm.pgbCreatingXML.Visible = true;
            Application wincc = new ApplicationClass();
            bool isThisFUCO = false;
            myForm.AddValueToProgressBar(10);
            // Share of the bar each file adds after the first 20 percent, e.g. 80 / 4 files = 20
            // per file; with no files set, this integer division throws before anything is opened.
            int progressPercentageCounter = (80 / (listpdlFileNames.Count));
            //Close all opened WinCC DWs
            try
            {
                // Keeps closing the active document, pausing 200 ms after each close, until the
                // designer reports none open.
                if (wincc.ActiveDocument != null)
                {
                    while (wincc.ActiveDocument != null)
                    {
                        wincc.ActiveDocument.Close();
                        Thread.Sleep(200);
                    }
                }
            }
            catch (System.Exception ex)
            {
                myForm.AddLogInfoText("ERROR wirteXMLFILE 1: " + ex.Message + " " + ex.Source);
                return false;
            }

            myForm.AddValueToProgressBar(20);
            int filetoConvertCount = listpdlFileNames.Count;
            int filesConvertedCount = 0;
            myForm.AddLogInfoText(" " + filetoConvertCount + " PDL files  selected for converting!");
            foreach (KeyValuePair<string, string> kvp in listpdlFileNames)
            {
                // Incremented before the conversion is tried, so the final summary counts
                // attempted files, including those that failed.
                filesConvertedCount += 1;
                myForm.AddLogInfoText("---------------------------------------------------------------------------------------------------------------");
                myForm.AddLogInfoText("Start creating XML file '" + kvp.Key + "' " + filesConvertedCount.ToString());
                myForm.AddLogInfoText("---------------------------------------------------------------------------------------------------------------");

                StreamWriter fstream = null;
                Document doc = null;
                try
                {
                    // A new application object is created for every file, replacing the one used
                    // above.
                    wincc = new ApplicationClass();
                    Thread.Sleep(500);
                    // Opened read-only; the picture's width, height and background colour become
                    // the attributes of the root Display element.
                    doc = wincc.Documents.Open(kvp.Value, HMIOpenDocumentType.hmiODTOpenForRead);
                    isThisFUCO = false;
                    CurrentObjectList.Clear();
                    // The output is the map key plus ".xml" in OutputFolder; an existing file is
                    // overwritten because append is false.
                    fstream = new StreamWriter(this.OutputFolder + Path.DirectorySeparatorChar + kvp.Key + ".xml", false);
                    fstream.WriteLine("<?xml version =\"1.0\" encoding=\"UTF-8\"?>");
                    fstream.WriteLine("<Display name =\"" + kvp.Key + ".pdl" + "\" Width=\"" + doc.Width.value.ToString() + "\" Height=\"" + doc.Height.value.ToString() + "\" BackColor= \"" + doc.BackColor.value.ToString() + "\">");
                    if (doc.HMIObjects.Count > 0 && doc.HMIObjects != null)
                    {
                        foreach (HMIObject obj in doc.HMIObjects)
                        {
                            // ActiveX controls leave no element at all in the XML.
                            if (obj.Type.ToString().Equals("HMIActiveXControl"))
                                continue;
                            if (isHosedObject(obj) && (!isThisFUCO))
                            {
                                isThisFUCO = false;
                            }
                            // Even on false, a complete HMIObject element is already in the
                            // stream, because readStandardObject closes it in its finally block;
                            // only the log message differs.
                            if (!readStandardObject(obj, fstream))
                            {
                                myForm.AddLogInfoText("  Couldn't create WinCC object : '" + obj.Type.ToString() + "' !");
                                continue;
                            }
                            myForm.AddLogInfoText("  WinCC :     '" + obj.Type.ToString() + "' converted!");
                        }
                    }
                    // If an exception escapes before this point, the finally block still closes
                    // the stream, leaving an XML file without its closing Display tag.
                    fstream.Write("</Display>");
                    myForm.AddValueToProgressBar(myForm.pgbCreatingXML.Value + progressPercentageCounter);
                    myForm.AddLogInfoText("XML file: '" + kvp.Key + "' created!");
                    myForm.AddLogInfoText("");
                    if (doc != null)
                    { doc.Close(); }
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    myForm.AddLogInfoText("ERROR wirteXMLFILE 2: " + kvp.Key + " " + ex.Message + " " + ex.Source);
                    countErrors++;
                    continue;
                }
                catch (System.Exception ex)
                {
                    myForm.AddLogInfoText("ERROR wirteXMLFILE 3: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    continue;
                }
                finally
                {
                    // Closing flushes the writer on both success and failure, so a partial XML
                    // file stays on disk after an error.
                    if (fstream != null)
                        fstream.Close();
                    fstream = null;
                    doc = null;

                }


            }
            myForm.AddValueToProgressBar(100);
            try
            {
                // Closes whatever document the last application object still has open.
                if (wincc != null)
                {
                    if (wincc.ActiveDocument != null)
                    {
                        wincc.ActiveDocument.Close();
                    }

                    wincc = null;
                }
            }
            catch (System.Exception ex)
            {
                myForm.AddLogInfoText("ERROR writeXMLFILE 3: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
            finally
            {
                myForm.pgbCreatingXML.Visible = false;
                myForm.pgbCreatingXML.Value = 0;
                // Ends every local process whose name contains either string, whether or not this
                // run started it; a Kill that throws propagates out of this finally block.
                foreach (Process proc in Process.GetProcesses())
                {
                    if (proc.ProcessName.Contains("DW20") || proc.ProcessName.Contains("Grafexe"))
                    {
                        proc.Kill();
                    }
                }
                // The first number is attempted files, so failed files are included in it.
                myForm.AddLogInfoText("============    " + filesConvertedCount.ToString() + " files from  " + filetoConvertCount.ToString() + " created   ============");
            }
            return true;
        }


        /// <summary>
        /// True only when the COM type name is exactly "HMICustomizedObject".
        /// </summary>
        private bool isCustom(HMIObject obj)
        {
            if (obj.Type.ToString().Equals("HMICustomizedObject"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one object as an HMIObject element: the type, one attribute per property, then
        /// extras by kind, namely the variable or script for IO field output values, coordinates
        /// for lines and polygons, a LinkDestination for dynamic customized objects, an Action for
        /// buttons and an image for graphic objects. Returns false when createSymbols, action
        /// parsing, image conversion or the outer try fails; the element is closed in every case.
        /// </summary>
        private bool readStandardObject(HMIObject obj, StreamWriter fstream)
        {
            HMIProperties properties = obj.Properties;
            HMIVariableTrigger varTrigger;
            string currentVariable = string.Empty;
            string customName = string.Empty;
            string propertyName = string.Empty;
            // These characters are trimmed from both ends of each property value, not removed from
            // inside it; e.g. "@Tank 1;" becomes "Tank 1".
            string strForbidden = ";*@ &";
            string propertyValue = string.Empty;
            bool hasThisDynamic = false;
            bool returnValue = true;



            try
            {
                fstream.WriteLine("<HMIObject objtype=\"" + obj.Type.ToString() + "\"");
                foreach (HMIProperty property in properties)
                {
                    try
                    {
                        // Only the first dynamic property that yields a non-empty tag sets
                        // customName; each dynamic property tried until then adds its name to
                        // currentVariable, e.g. an empty tag from "Color" followed by tag "T1"
                        // from "Value" gives "_Color_Value".
                        if (isCustom(obj) && property.Dynamic != null)
                        {

                            hasThisDynamic = true;
                            if (customName.Length < 1)
                            {
                                customName = getDynamicTag(property);
                                currentVariable = currentVariable + "_" + property.Name;
                            }

                        }
                        // Spaces in property names become underscores so the name can serve as an
                        // XML attribute, e.g. "Fill Color" becomes "Fill_Color".
                        propertyName = property.Name.Replace(" ", "_");
                        propertyValue = property.value.ToString().Trim(strForbidden.ToCharArray());
                        // The "type" property of a customized object is not written here; its
                        // trimmed value is stored with the object's name and written later by
                        // createSymbols.
                        if (isCustom(obj) && property.Name.Equals("type"))
                        {
                            // createSymbols writes the type of a hosted custom object
                            CurrentObjectList.Add(new HostedCustomObject(((HMIProperty)obj.ObjectName).value.ToString(), propertyValue));
                            continue;
                        }
                        fstream.WriteLine(" " + propertyName + "=\"" + System.Security.SecurityElement.Escape(propertyValue) + "\"");

                        // For IO fields an extra attribute follows OutputValue: trigger dynamics
                        // give the tag name, and script dynamics give the source code with single
                        // quotes removed; both are passed through xmlLegal.
                        if (obj.Type.ToString().Equals("HMIIOField") && property.Name.Equals("OutputValue"))
                        {
                            if (property.DynamicStateType == HMIDynamicStateType.hmiDST_Trigger)
                            {

                                varTrigger = (HMIVariableTrigger)property.Dynamic;
                                fstream.WriteLine(" OutputValueVarName =\"" + xmlLegal(varTrigger.VarName) + "\"");

                            }
                            if (property.DynamicStateType == HMIDynamicStateType.hmiDST_Script)
                            {
                                HMIDynamicDialog dynDialog = (HMIDynamicDialog)property.Dynamic;
                                string sourcecode = dynDialog.SourceCode.Replace("'", "");
                                fstream.WriteLine(" OutputValueVarName=\"" + xmlLegal(sourcecode) + "\"");
                            }


                        }


                    }

                    catch (System.Exception ex)
                    {
                        myForm.AddLogInfoText("ERROR GetInformation: " + ex.Message + " " + ex.Source);
                        countErrors++;
                        continue;
                    }
                }
                // Runs after all properties, because it needs the CurrentObjectList entry added by
                // the "type" branch above and writes into the still-open opening tag.
                if (isCustom(obj) && (!createSymbols(obj, currentVariable, ref fstream, hasThisDynamic)))
                {
                    returnValue = false;
                }
                // Points become "x/y" pairs joined by ";", e.g. points (10,20) and (30,40) give
                // "10/20;30/40"; removing the trailing semicolon throws when there are no points,
                // which fails the object.
                if (obj.Type.ToString().Equals("HMIPolyLine") || obj.Type.ToString().Equals("HMIPolygon") || obj.Type.ToString().Equals("HMILine") || obj.Type.ToString().Equals("HMITubePolyline"))
                {
                    string lineCoordinate = string.Empty;
                    foreach (int[] i in obj.ConnectionPoints)
                    {
                        for (int k = 0; k < i.Length; k++)
                        {
                            lineCoordinate += i[k].ToString();
                            if (k < i.Length - 1)
                            {
                                lineCoordinate += "/";
                            }
                        }
                        lineCoordinate += ";";
                    }
                    lineCoordinate = lineCoordinate.Remove(lineCoordinate.Length - 1);
                    fstream.WriteLine(" coordinates=\"" + lineCoordinate + "\"");
                }
                if (hasThisDynamic)
                {
                    if (customName.Length > 0)
                    {
                        fstream.WriteLine(" LinkDestination=\"" + System.Security.SecurityElement.Escape(customName) + "\"");
                    }
                }
                // Only buttons are scanned. A break leaves only the action loop of the current
                // event, so a match in a later event overwrites strChange, and a script action
                // without a picture define resets it to empty.
                if (isWithActions(obj))
                {
                    string strChange = string.Empty;
                    try
                    {
                        if (obj.Events.Count > 0)
                        {

                            foreach (HMIEvent evnt in obj.Events)
                            {
                                if (evnt.Actions.Count > 0)
                                {
                                    foreach (HMIActionDynamic action in evnt.Actions)
                                    {
                                        if (action.ActionType == HMIActionType.hmiAT_CallPDL)
                                        {
                                            HMIDirectConnection oActionA = (HMIDirectConnection)action;
                                            // Picture names of four or fewer characters are
                                            // ignored; otherwise the last four characters, the
                                            // extension, are cut, e.g. "Pump.pdl" gives "Pump".
                                            if (oActionA.SourceLink.ObjectName.ToString().Length <= 4)
                                                break;

                                            strChange = oActionA.SourceLink.ObjectName.ToString().Remove(oActionA.SourceLink.ObjectName.ToString().Length - 4);
                                            break;
                                        }

                                        if (action.ActionType == HMIActionType.hmiAT_Script)
                                        {
                                            HMIScriptInfo oActionA = (HMIScriptInfo)action;
                                            // The picture name is the first quoted string after
                                            // "#define PIC_": text before the define is dropped,
                                            // the last four characters are cut, the rest is split
                                            // on double quotes and the extension removed, e.g.
                                            // #define PIC_1 "Tank.pdl" yields "Tank". A define at
                                            // the very start gives index -1 and throws.
                                            if (!oActionA.SourceCode.Contains("#define PIC_"))
                                            {
                                                strChange = string.Empty;
                                                break;
                                            }
                                            else
                                            {
                                                string val = oActionA.SourceCode.Remove(0, (oActionA.SourceCode.IndexOf("#define PIC_") - 1));
                                                val = val.Remove(val.Length - 4);
                                                string[] pieces = val.Split('"');
                                                val = pieces[1];

                                                strChange = val.Remove(val.Length - 4);
                                                break;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Returning here skips the graphic-object export below; the finally block
                        // still closes the element.
                        myForm.AddLogInfoText("ERROR createSymbols: check Actions " + ex.Message + " " + ex.Source);
                        countErrors++;
                        return false;
                    }

                    if (strChange.Length > 0)
                    {
                        fstream.WriteLine(" Action=\"" + strChange + "\"");
                    }
                }


                // Graphic objects are selected and exported from their document as EMF, named
                // after the picture without extension and the object name, then converted to WMF
                // and PNG, and the PNG name is written as imagefile.
                if (obj.Type.Equals("HMIGraphicObject"))
                {
                    ((IHMIDocument)obj.Parent).Selection.DeleteAll();

                    string emfFileName = this.outputFolder + ((IHMIDocument)obj.Parent).Name.Remove(((IHMIDocument)obj.Parent).Name.Length - 4) + "_" + ((HMIProperty)obj.ObjectName).value.ToString() + ".emf";
                    if (!File.Exists(emfFileName))
                    {
                        string tmpemfFileName = this.outputFolder + Path.DirectorySeparatorChar + xmlLegal(((IHMIDocument)obj.Parent).Name.Remove(((IHMIDocument)obj.Parent).Name.Length - 4)) + "_" + ((HMIProperty)obj.ObjectName).value.ToString() + ".emf";
                        string tmpwmfFileName = this.outputFolder + Path.DirectorySeparatorChar + xmlLegal(((IHMIDocument)obj.Parent).Name.Remove(((IHMIDocument)obj.Parent).Name.Length - 4)) + "_" + ((HMIProperty)obj.ObjectName).value.ToString() + ".wmf";

                        obj.Selected = true;
                        ((IHMIDocument)obj.Parent).Export(HMIImportExportType.hmiRIT_EMF, tmpemfFileName);
                        if (!convertEMFtoWMF(tmpemfFileName, tmpwmfFileName))
                        { return false; }
                        if (!convertWMFtoPNG(tmpwmfFileName))
                        { return false; }
                        fstream.WriteLine(" imagefile=\"" + xmlLegal(((IHMIDocument)obj.Parent).Name.Remove(((IHMIDocument)obj.Parent).Name.Length - 4) + "_" + ((HMIProperty)obj.ObjectName).value.ToString()) + ".png\"");
                    }

                }
            }
            catch (System.Exception ex)
            {
                myForm.AddLogInfoText("ERROR readStandardObject: " + ex.Message + " " + ex.Source);
                countErrors++;
                returnValue = false;
            }
            finally
            {
                // Runs even after an exception, so each object always ends with ">" and a closing
                // tag; attributes written before the failure stay in the element.
                fstream.Write(">");
                fstream.WriteLine("</HMIObject>");
            }
            return returnValue;
        }



        /// <summary>
        /// True for a customized object with no property named "type"; any other object, or a
        /// customized one with that property, gives false.
        /// </summary>
        private bool isFUCO(HMIObject obj)
        {
            if (isCustom(obj))
            {
                foreach (HMIProperty property in obj.Properties)
                {
                    if (property.Name.Equals("type"))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// False only for a customized object that has a "type" property; every other object,
        /// customized or not, gives true.
        /// </summary>
        private bool isHosedObject(HMIObject obj)
        {
            if (isCustom(obj))
            {
                foreach (HMIProperty property in obj.Properties)
                {
                    if (property.Name.Equals("type"))
                    {
                        return false;
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// True only when the script contains none of '/', '+', '*' or '-'; e.g. "'Tank1'" passes
        /// while "'Tank1' * 2" does not, so getDynamicTag returns an empty tag for the latter.
        /// </summary>
        private bool isDynamicDialogNormalConnection(string strSourceCode)
        {
            if (strSourceCode.Contains("/"))
            {
                return false;
            }
            else if (strSourceCode.Contains("+"))
            {
                return false;
            }

            else if (strSourceCode.Contains("*"))
            {
                return false;
            }

            else if (strSourceCode.Contains("-"))
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// Only the type name "HMIButton" yields true.
        /// </summary>
        private bool isWithActions(HMIObject obj)
        {
            string strObjecttype = obj.Type.ToString();
            switch (strObjecttype)
            {
                case "HMIButton":
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Writes the type attribute for hosted objects and makes sure EMF and WMF images of the
        /// symbol exist in the output folder, named after the type without '@' and passed through
        /// xmlLegal. Existing files are reused, so each type is exported once per folder. For
        /// objects without a dynamic it also writes imagefile and creates the PNG. Returns false if
        /// any step fails.
        /// </summary>
        private bool createSymbols(HMIObject obj, string currentVariable, ref StreamWriter frstream, bool hasthisDynamic)
        {
            ((IHMIDocument)obj.Parent).Selection.DeleteAll();
            string type = string.Empty;
            try
            {
                if (!isFUCO(obj))
                {

                    foreach (HostedCustomObject hfco in CurrentObjectList)
                    {
                        // Every matching entry writes its own type attribute, so duplicate names
                        // in the list give duplicate attributes on one element.
                        if (hfco.Name.Equals(((HMIProperty)obj.ObjectName).value))
                        {
                            type = " type=\"" + System.Security.SecurityElement.Escape(hfco.Type);
                            // Valve types get the dynamic property names appended, e.g. type
                            // "VALVE_A" with currentVariable "_Color" gives type="VALVE_A_Color".
                            if (hfco.Type.Contains("VALVE"))
                            { type = type + currentVariable; }
                            type = type + "\"";
                            frstream.WriteLine(type);
                            typename = hfco.Type.Replace("@", "");

                        }
                    }
                }
                else //isFUCO
                { typename = ((HMIProperty)obj.ObjectName).value.ToString().Replace("@", ""); }

                // E.g. typename "Pump#1" gives "Pump_1.emf" and "Pump_1.wmf".
                string strEmfFileName = xmlLegal(typename) + ".emf";
                string strWmfFileName = xmlLegal(typename) + ".wmf";

                // given the file name, we know this was already exported
                if (!File.Exists(outputFolder + Path.DirectorySeparatorChar + strEmfFileName))
                {
                    obj.Selected = true;
                    ((IHMIDocument)obj.Parent).Export(HMIImportExportType.hmiRIT_EMF, outputFolder + Path.DirectorySeparatorChar + strEmfFileName);
                }

                // The WMF is built from the EMF only when it is missing; an existing WMF is kept
                // even if the EMF was just exported again.
                if (!File.Exists(outputFolder + Path.DirectorySeparatorChar + strWmfFileName))
                {
                    if (!convertEMFtoWMF(outputFolder + Path.DirectorySeparatorChar + strEmfFileName, outputFolder + Path.DirectorySeparatorChar + strWmfFileName))
                    { return false; }
                }

                // Only objects without a dynamic get an imagefile attribute and a PNG; dynamic
                // ones end with just EMF and WMF.
                if (!hasthisDynamic)
                {
                    frstream.WriteLine(" imagefile=\"" + xmlLegal(typename) + ".png\"");
                    //BT288: Damit alle Bilder wirklich Geschrieben sind muss das File geschlossen werden
                    FileStream fs = File.Open(outputFolder + Path.DirectorySeparatorChar + xmlLegal(typename) + ".wmf", FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    fs.Close();
                    //BT289: First check, if the object type.png already exists, before converting it again
                    if (!File.Exists(outputFolder + Path.DirectorySeparatorChar + typename + ".png"))
                    {
                        if (!convertWMFtoPNG(outputFolder + Path.DirectorySeparatorChar + xmlLegal(typename) + ".wmf"))
                        { return false; }
                    }

                }
            }
            catch (System.Exception ex)
            {
                myForm.AddLogInfoText("ERROR createSymbols: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces each listed character with an underscore, e.g. "A/B(1)" becomes "A_B_1_"; other
        /// characters, including spaces and backslashes, stay.
        /// </summary>
        private string xmlLegal(string txt)
        {
            string[] invalidchars = { "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "?", "<", ">", "/", "\"", };
            foreach (string x in invalidchars)
            {
                txt = txt.Replace(x, "_");
            }
            return txt;

        }

        /// <summary>
        /// Runs emf2wmf.exe from the folder of this assembly with both paths quoted, waits for it
        /// to exit and returns true whenever it started; its exit code and error output are not
        /// inspected, so a failed conversion shows up only when the WMF is read later.
        /// </summary>
        private bool convertEMFtoWMF(string emffile, string wmffile)
        {
            try
            {
                string emf2wmffilePath = string.Empty;
                // The folder is built by splitting the assembly path on slashes and rejoining all
                // segments but the file name.
                string[] subsoftwarepath = Assembly.GetExecutingAssembly().Location.Split('\\', '/');
                for (int i = 0; i < subsoftwarepath.Length - 1; i++)
                {
                    emf2wmffilePath = emf2wmffilePath + subsoftwarepath[i] + Path.DirectorySeparatorChar;
                }
                string emf_path = emf2wmffilePath + "emf2wmf.exe";
                string extparam = "\"" + emffile + "\" \"" + wmffile + "\"";

                ProcessStartInfo startInfo = new ProcessStartInfo(emf_path, extparam);
                Process start_emf_converter = new Process();
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardError = true;
                start_emf_converter.StartInfo = startInfo;
                start_emf_converter.Start();
                // Reading standard error to the end before waiting keeps the child from blocking
                // on a full error pipe.
                start_emf_converter.StandardError.ReadToEnd();
                start_emf_converter.WaitForExit();
                start_emf_converter.Close();
            }
            catch (System.Exception ex)
            {
                myForm.AddLogInfoText("ERROR convertEMFtoWMF: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the WMF with System.Drawing, draws it into a bitmap and saves a PNG by replacing
        /// the last four characters of the path, e.g. "out\Pump.wmf" gives "out\Pump.png".
        /// </summary>
        private bool convertWMFtoPNG(string wmffile)
        {
            try
            {
                using (Image wmfImage = Image.FromFile(wmffile))
                {
                    if (wmffile != null)
                    { using (Bitmap bitmap = new Bitmap(wmfImage)) bitmap.Save(wmffile.Remove(wmffile.Length - 4) + ".png", System.Drawing.Imaging.ImageFormat.Png); }
                }
            }
            catch (System.Exception ex)
            {
                myForm.AddLogInfoText("ERROR convertEMFtoWMF: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Trigger dynamics return the variable name; script dynamics return the source with single
        /// quotes removed, but only if isDynamicDialogNormalConnection accepts it; any other case
        /// returns an empty string.
        /// </summary>
        private string getDynamicTag(HMIProperty prop)
        {
            string strRV = string.Empty;
            if (prop.DynamicStateType == HMIDynamicStateType.hmiDST_Trigger)
            {
                HMIVariableTrigger varTrigger = (HMIVariableTrigger)prop.Dynamic;
                strRV = varTrigger.VarName;
                return strRV;
            }
            else if (prop.DynamicStateType == HMIDynamicStateType.hmiDST_Script)
            {
                HMIDynamicDialog dynDialog = (HMIDynamicDialog)prop.Dynamic;
                string dynDialogtoDisplay = string.Empty;
                if (isDynamicDialogNormalConnection(dynDialog.SourceCode))
                {
                    dynDialogtoDisplay = dynDialog.SourceCode;
                    dynDialogtoDisplay = dynDialogtoDisplay.Replace("'", "");
                    strRV = dynDialogtoDisplay;
                }
                return strRV;
            }
            return strRV;
        }
    }

    /// <summary>
    /// Pairs an object name with its type string, stored by readStandardObject and matched by name
    /// in createSymbols.
    /// </summary>
    class HostedCustomObject
    {
        public HostedCustomObject(string Name, string Type)
        {
            name = Name;
            type = Type;
        }
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
