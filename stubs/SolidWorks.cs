// Stand-in for the SolidWorks 2018 API (SolidWorks.Interop.*), which can't be had here: only the
// members that the add-in, the host program and the tests call. The classes keep the documents,
// custom properties, command groups and tabs in memory, as SolidWorks itself would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidWorks.Interop.swconst
{
    public enum swDocumentTypes_e { swDocPART = 1, swDocASSEMBLY = 2, swDocDRAWING = 3 }
    public enum swSaveAsOptions_e { swSaveAsOptions_Silent = 1 }
    public enum swCustomInfoType_e { swCustomInfoText = 30 }
    public enum swCustomPropertyAddOption_e { swCustomPropertyReplaceValue = 2 }
    public enum swCommandItemType_e { swToolbarItem = 2 }
    public enum swCommandTabButtonTextDisplayStyle_e { swCommandTabButton_TextBelow = 2 }
}

namespace SolidWorks.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }
}

namespace SolidWorks.Interop.sldworks
{
    public interface ISldWorks
    {
        object ActiveDoc { get; }
        CommandManager GetCommandManager(int _nCookie);
        bool SetAddinCallbackInfo2(int _nModule, object _objCallback, int _nCookie);
    }

    public interface IModelDoc2
    {
        bool Save3(int _nOptions, ref int _nErrors, ref int _nWarnings);
        string GetPathName();
        Configuration GetActiveConfiguration();
        ModelDocExtension Extension { get; }
    }

    public interface ICommandGroup
    {
        string LargeIconList { get; set; }
        string SmallIconList { get; set; }
        string LargeMainIcon { get; set; }
        string SmallMainIcon { get; set; }
        int AddCommandItem2(string _strName, int _nPosition, string _strHint, string _strToolTip, int _nImageIndex, string _strCallback, string _strEnable, int _nUserID, int _nMenuTBOption);
        bool Activate();
        int this[int _nIndex] { get; }
    }

    /// <summary>The running application: one command manager and a settable active document.</summary>
    public class SldWorks : ISldWorks
    {
        public CommandManager CommandManager = new CommandManager();
        /// <summary>
        /// Settable here so a caller picks the document, whereas in SolidWorks ActiveDoc is
        /// read-only and follows the window in front.
        /// </summary>
        public object ActiveDoc { get; set; }

        /// <summary>
        /// The cookie is ignored and every caller gets the one shared manager, whereas SolidWorks
        /// gives each add-in the manager for its own cookie.
        /// </summary>
        public CommandManager GetCommandManager(int _nCookie)
        {
            return CommandManager;
        }

        public bool SetAddinCallbackInfo2(int _nModule, object _objCallback, int _nCookie)
        {
            CommandManager.CallbackObject = _objCallback;
            return true;
        }
    }

    public class CustomPropertyManager
    {
        public Dictionary<string, string> Values = new Dictionary<string, string>();

        /// <summary>Returns 0 when the value was written, 1 when an existing one was kept.</summary>
        public int Add3(string _strName, int _nType, string _strValue, int _nOption)
        {
            // The type is ignored and every option but replace keeps an existing value, whereas in
            // SolidWorks the delete-and-add option also overwrites it.
            if (Values.ContainsKey(_strName) && _nOption != (int)swconst.swCustomPropertyAddOption_e.swCustomPropertyReplaceValue)
            {
                return 1;
            }
            Values[_strName] = _strValue;
            return 0;
        }
    }

    public class Configuration
    {
        public CustomPropertyManager CustomPropertyManager = new CustomPropertyManager();
    }

    public class ModelDocExtension
    {
        public CustomPropertyManager FileProperties = new CustomPropertyManager();

        /// <summary>"" names the file's own properties; no other configuration is kept here.</summary>
        public CustomPropertyManager get_CustomPropertyManager(string _strConfigName)
        {
            // Any other name gives null in this stub, whereas SolidWorks gives the properties of
            // the configuration with that name.
            return _strConfigName == "" ? FileProperties : null;
        }
    }

    /// <summary>A document with a path, one active configuration and its file-level properties.</summary>
    public class ModelDoc2 : IModelDoc2
    {
        private string m_strPath;
        public Configuration ActiveConfiguration = new Configuration();
        public ModelDocExtension Extension { get; } = new ModelDocExtension();

        public ModelDoc2(string _strPath)
        {
            m_strPath = _strPath;
        }

        public string GetPathName()
        {
            return m_strPath;
        }

        public Configuration GetActiveConfiguration()
        {
            return ActiveConfiguration;
        }

        /// <summary>Writes the properties, one "name=value" a line, to the document's path.</summary>
        public bool Save3(int _nOptions, ref int _nErrors, ref int _nWarnings)
        {
            // Options are ignored and only the properties are written, as text, to the path,
            // whereas SolidWorks saves the model itself in its own file format.
            var lines = ActiveConfiguration.CustomPropertyManager.Values.Concat(Extension.FileProperties.Values).Select(o => o.Key + "=" + o.Value);
            try
            {
                File.WriteAllLines(m_strPath, lines);
                return true;
            }
            catch (Exception)
            {
                _nErrors = 1;
                return false;
            }
        }
    }

    public class CommandItem
    {
        public string Name, Callback;
        public int UserID, ID;
    }

    public class CommandGroup : ICommandGroup
    {
        private CommandManager m_mgr;
        public int UserID;
        public List<CommandItem> Items = new List<CommandItem>();
        public string LargeIconList { get; set; }
        public string SmallIconList { get; set; }
        public string LargeMainIcon { get; set; }
        public string SmallMainIcon { get; set; }

        public CommandGroup(CommandManager _mgr, int _nUserID)
        {
            m_mgr = _mgr;
            UserID = _nUserID;
        }

        public int AddCommandItem2(string _strName, int _nPosition, string _strHint, string _strToolTip, int _nImageIndex, string _strCallback, string _strEnable, int _nUserID, int _nMenuTBOption)
        {
            // Command IDs follow from the group and the item's place, so they stay the same from
            // one load to the next, as the tabs that are kept need.
            Items.Add(new CommandItem { Name = _strName, Callback = _strCallback, UserID = _nUserID, ID = UserID * 1000 + Items.Count });
            return Items.Count - 1;
        }

        public bool Activate()
        {
            m_mgr.Registry[UserID] = Items.Select(o => o.UserID).ToArray();
            return true;
        }

        public int this[int _nIndex]
        {
            get { return Items[_nIndex].ID; }
        }
    }

    public class CommandTabBox
    {
        public List<int> IDs = new List<int>();

        public bool AddCommands(int[] _ids, int[] _textStyles)
        {
            IDs.AddRange(_ids);
            return true;
        }
    }

    public class CommandTab
    {
        public int DocType;
        public string Title;
        public List<CommandTabBox> Boxes = new List<CommandTabBox>();
        /// <summary>The commands that a separator stands before.</summary>
        public List<int> Separators = new List<int>();

        public CommandTabBox AddCommandTabBox()
        {
            Boxes.Add(new CommandTabBox());
            return Boxes.Last();
        }

        public CommandTabBox AddSeparator(CommandTabBox _box, int _nCommandID)
        {
            Separators.Add(_nCommandID);
            return _box;
        }
    }

    public class CommandManager
    {
        public object CallbackObject;
        public Dictionary<int, CommandGroup> Groups = new Dictionary<int, CommandGroup>();
        public List<CommandTab> Tabs = new List<CommandTab>();
        /// <summary>Each activated group's command user IDs, kept after the group is removed.</summary>
        public Dictionary<int, int[]> Registry = new Dictionary<int, int[]>();

        public bool GetGroupDataFromRegistry(int _nGroupID, out object _ids)
        {
            int[] ids;
            bool bFound = Registry.TryGetValue(_nGroupID, out ids);
            _ids = ids;
            return bFound;
        }

        public ICommandGroup CreateCommandGroup2(int _nUserID, string _strTitle, string _strToolTip, string _strHint, int _nPosition, bool _bIgnorePreviousVersion, ref int _nErrors)
        {
            Groups[_nUserID] = new CommandGroup(this, _nUserID);
            return Groups[_nUserID];
        }

        public CommandTab GetCommandTab(int _nDocType, string _strTitle)
        {
            return Tabs.FirstOrDefault(o => o.DocType == _nDocType && o.Title == _strTitle);
        }

        public CommandTab AddCommandTab(int _nDocType, string _strTitle)
        {
            Tabs.Add(new CommandTab { DocType = _nDocType, Title = _strTitle });
            return Tabs.Last();
        }

        public bool RemoveCommandTab(CommandTab _tab)
        {
            return Tabs.Remove(_tab);
        }

        public bool RemoveCommandGroup(int _nUserID)
        {
            return Groups.Remove(_nUserID);
        }

        public CommandItem FindCommand(int _nID)
        {
            return Groups.Values.SelectMany(o => o.Items).First(o => o.ID == _nID);
        }

        /// <summary>What a click on a tab button does: calls the command's callback by name.</summary>
        public void RunCommand(int _nID)
        {
            CallbackObject.GetType().GetMethod(FindCommand(_nID).Callback).Invoke(CallbackObject, null);
        }
    }
}
