// Stand-in for WinCC Graphics Designer's COM API (grafexe): the objects of a picture, read from its plain XML.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace grafexe
{
    public enum HMIDynamicStateType { hmiDST_NoDynamic, hmiDST_Trigger, hmiDST_Script }
    public enum HMIActionType { hmiAT_CallPDL, hmiAT_Script }

    public class HMIObject
    {
        public string Type { get; }
        public Document Parent { get; }
        public bool Selected { get; set; }
        public HMIProperties Properties { get; } = new HMIProperties();
        public List<int[]> ConnectionPoints { get; } = new List<int[]>();
        public List<HMIEvent> Events { get; } = new List<HMIEvent>();

        public HMIProperty ObjectName
        {
            get { return Properties.FirstOrDefault(p => p.Name == "ObjectName"); }
        }

        internal HMIObject(Document parent, XElement obj)
        {
            Parent = parent;
            Type = (string)obj.Attribute("Type");
            foreach (XElement property in obj.Elements("Property"))
                Properties.Add(new HMIProperty(property));
            foreach (XElement point in obj.Elements("Point"))
                ConnectionPoints.Add(new[] { (int)point.Attribute("X"), (int)point.Attribute("Y") });
            foreach (XElement evnt in obj.Elements("Event"))
            {
                HMIEvent hmiEvent = new HMIEvent();
                foreach (XElement action in evnt.Elements())
                {
                    if (action.Name == "CallPDL")
                        hmiEvent.Actions.Add(new HMIDirectConnection((string)action.Attribute("ObjectName")));
                    if (action.Name == "Script")
                        hmiEvent.Actions.Add(new HMIScriptInfo(action.Value));
                }
                Events.Add(hmiEvent);
            }
        }

        internal int Number(string propertyName)
        {
            return int.Parse((string)Properties.First(p => p.Name == propertyName).value);
        }
    }

    public class HMIProperties : List<HMIProperty>
    {
    }

    public class HMIProperty
    {
        public string Name { get; }
        public object value { get; }
        public object Dynamic { get; }
        public HMIDynamicStateType DynamicStateType { get; }

        internal HMIProperty(string name, string propertyValue)
        {
            Name = name;
            value = propertyValue;
        }

        internal HMIProperty(XElement property) : this((string)property.Attribute("Name"), (string)property.Attribute("value"))
        {
            if (property.Attribute("Trigger") != null)
            {
                Dynamic = new HMIVariableTrigger { VarName = (string)property.Attribute("Trigger") };
                DynamicStateType = HMIDynamicStateType.hmiDST_Trigger;
            }
            if (property.Attribute("Script") != null)
            {
                Dynamic = new HMIDynamicDialog { SourceCode = (string)property.Attribute("Script") };
                DynamicStateType = HMIDynamicStateType.hmiDST_Script;
            }
        }
    }

    public class HMIVariableTrigger
    {
        public string VarName { get; set; }
    }

    public class HMIDynamicDialog
    {
        public string SourceCode { get; set; }
    }

    public class HMIEvent
    {
        public List<HMIActionDynamic> Actions { get; } = new List<HMIActionDynamic>();
    }

    public class HMIActionDynamic
    {
        public HMIActionType ActionType { get; protected set; }
    }

    public class HMIDirectConnection : HMIActionDynamic
    {
        public HMISourceLink SourceLink { get; } = new HMISourceLink();

        internal HMIDirectConnection(string pictureName)
        {
            ActionType = HMIActionType.hmiAT_CallPDL;
            SourceLink.ObjectName = pictureName;
        }
    }

    public class HMISourceLink
    {
        public string ObjectName { get; set; }
    }

    public class HMIScriptInfo : HMIActionDynamic
    {
        public string SourceCode { get; }

        internal HMIScriptInfo(string sourceCode)
        {
            ActionType = HMIActionType.hmiAT_Script;
            SourceCode = sourceCode;
        }
    }
}
