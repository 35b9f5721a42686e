/*
 * Builds and tears down the add-in's SolidWorks command group and its command-manager tabs. InitUI
 * fills a static menu list and compares its IDs with those SolidWorks stored in the registry for
 * group 108. It then creates the group, discarding the stored layout when the IDs differ,
 * registers each non-separator item as a toolbar command, and adds a tab per document type.
 * ReleaseUI must follow a successful InitUI, because it disposes the bitmap handler created there
 * and removes the group by the same ID.
 */
using SolidWorksTools;
using SolidWorksTools.File;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public static class MenuHelper
    {
        #region 变量定义
        private static int m_addinID = 0;
        private static BitmapHandler m_bhBmp;
        /// <summary>
        /// One group ID shared by the registry lookup, CreateCommandGroup2 and RemoveCommandGroup;
        /// all three must use the same value.
        /// </summary>
        private static int m_nUIGroupID = 108;
        /// <summary>
        /// Menu items in display order; an entry with menuID -1 marks a separator position rather
        /// than a command.
        /// </summary>
        private static IList<BritezaMeunItem> m_lstAllMenuItem;
        #endregion

        /// <summary>
        /// 暂时手动构建和管理菜单。不需要导出到配置文件。
        /// </summary>
        private static void _InitMenuID()
        {
            // Rebuilt from scratch on each call, so repeated InitUI calls do not accumulate
            // duplicate items.
            m_lstAllMenuItem = new List<BritezaMeunItem>();
            m_lstAllMenuItem.Add(new BritezaMeunItem
            {
                menuID = 10001,
                name = @"登陆",
                callbackFunName = "Login"
            });
            m_lstAllMenuItem.Add(new BritezaMeunItem
            {
                menuID = 10002,
                name = @"登出",
                callbackFunName = "Logout"
            });
            m_lstAllMenuItem.Add(new BritezaMeunItem
            {
                menuID = -1
            });
            m_lstAllMenuItem.Add(new BritezaMeunItem
            {
                menuID = 10006,
                name = @"编码工具",
                callbackFunName = "CodeTool"
            });
        }

        /// <summary>
        /// Both lists are sorted in place, so order is ignored but duplicates count. For example,
        /// stored {10002,10001,10006} matches addin {10001,10002,10006}, while a missing or extra
        /// ID changes the count and returns false. The caller's addinMenuIds gets reordered, which
        /// is harmless because only its Count is read later.
        /// </summary>
        private static bool _CompareMenuIDs(System.Collections.Generic.List<int> _lstStored, System.Collections.Generic.List<int> _lstAddin)
        {
            _lstAddin.Sort();
            _lstStored.Sort();
            if (_lstAddin.Count != _lstStored.Count)
            {
                return false;
            }
            for (int i = 0; i < _lstAddin.Count; i++)
            {
                if (_lstAddin[i] != _lstStored[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static void InitUI(SwAddin _swAddin)
        {
            if (m_bhBmp == null)
                m_bhBmp = new BitmapHandler();

            SolidWorks.Interop.sldworks.ICommandGroup cmdGroup;

            var thisAssembly = System.Reflection.Assembly.GetAssembly(_swAddin.GetType());

            int cmdGroupErr = 0;
            bool ignorePreviousVersion = false;
            string strCmdGroupTitle  = "Galvirex PLM";
            string strCmdGroupTooltip = "Galvirex PLM";
            // Tabs are built for assemblies, drawings and parts, one per type in the loop below.
            int[] docTypes = new[] { (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY, (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocDRAWING ,(int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART };

            object registryIDs;
            // True only when SolidWorks has command IDs stored for this group from an earlier
            // session; registryIDs then holds an int array.
            bool getDataResult = _swAddin.CmdMgr.GetGroupDataFromRegistry(m_nUIGroupID, out registryIDs);
            _InitMenuID();

            //检查菜单有没有变化
            List<int> addinMenuIds = (from o in m_lstAllMenuItem select o.menuID).Where(o => o != -1).ToList();
            // With stored IDs present, any mismatch with the current menu IDs sets
            // ignorePreviousVersion, which tells CreateCommandGroup2 to drop the saved group
            // layout.
            if (getDataResult)
            {
                if (!_CompareMenuIDs(new List<int>((int[])registryIDs), addinMenuIds))
                {
                    ignorePreviousVersion = true;
                }
            }

            cmdGroup = _swAddin.CmdMgr.CreateCommandGroup2(
                        m_nUIGroupID, //user ID for this command group, used throughout the add-in to identify commandGroup                        
                        strCmdGroupTitle,
                        strCmdGroupTooltip,
                        "",  //hint or status text
                        -1, //image list index
                        ignorePreviousVersion,
                        ref cmdGroupErr);

            // Icons are read from bitmaps embedded in the add-in assembly, located by their full
            // resource names.
            cmdGroup.LargeIconList = m_bhBmp.CreateFileFromResourceBitmap("Briteza.Pdm.Addin.Solidworks2018.ToolbarLarge.bmp", thisAssembly);
            cmdGroup.SmallIconList = m_bhBmp.CreateFileFromResourceBitmap("Briteza.Pdm.Addin.Solidworks2018.ToolbarSmall.bmp", thisAssembly);
            cmdGroup.LargeMainIcon = m_bhBmp.CreateFileFromResourceBitmap("Briteza.Pdm.Addin.Solidworks2018.MainIconLarge.bmp", thisAssembly);
            cmdGroup.SmallMainIcon = m_bhBmp.CreateFileFromResourceBitmap("Briteza.Pdm.Addin.Solidworks2018.MainIconSmall.bmp", thisAssembly);

            //添加菜单
            const int menuToolbarOption = (int)SolidWorks.Interop.swconst.swCommandItemType_e.swToolbarItem;
            foreach (var meunItem in m_lstAllMenuItem)
            {
                if (-1 != meunItem.menuID)
                {
                    // The returned group-local index is stored on the item, so the tab code below
                    // can look up the command's ID with cmdGroup[meunItem.cmdIndex].
                    meunItem.cmdIndex = cmdGroup.AddCommandItem2(meunItem.name, -1, meunItem.hint, meunItem.name, meunItem.imageIndex, meunItem.callbackFunName, meunItem.enableMethodName, meunItem.menuID, menuToolbarOption);
                }
            }
            cmdGroup.Activate();

            foreach (int i in docTypes)
            {
                // Looks up an existing tab with this title for the document type, such as one kept
                // from an earlier session.
                SolidWorks.Interop.sldworks.CommandTab cmdTab = _swAddin.CmdMgr.GetCommandTab(i, strCmdGroupTitle);

                // The & binds tighter than |, so this reads (tab exists and nothing was stored) or
                // ignorePreviousVersion. Both operands are always evaluated.
                if (cmdTab != null & !getDataResult | ignorePreviousVersion)//if tabs exist, but commandGroup is new, then delete the tabs.
                {
                    _swAddin.CmdMgr.RemoveCommandTab(cmdTab);
                    cmdTab = null;
                }

                //if cmdTab is null, must be first load, so add tabs for all doc types
                if (cmdTab == null)
                {
                    cmdTab = _swAddin.CmdMgr.AddCommandTab(i, strCmdGroupTitle);

                    SolidWorks.Interop.sldworks.CommandTabBox cmdBox = cmdTab.AddCommandTabBox();
                    // Sized to the non-separator count. With the current four items that gives 3
                    // slots, filled as 10001 at 0, 10002 at 1 and 10006 at 2.
                    var cmdIDs = new int[addinMenuIds.Count];
                    var textDisplayStyles = new int[addinMenuIds.Count];
                    //增加菜单项，跳过分隔符
                    int cmdIndex = 0;
                    IList<int> lstSeparatorIndex = new List< int>();
                    foreach (BritezaMeunItem meunItem in m_lstAllMenuItem)
                    {
                        if (-1 == meunItem.menuID)
                        {
                            // A separator records the index the next command will take. With the
                            // current list it records 2, so AddSeparator receives cmdIDs[2], the
                            // coding tool's command.
                            lstSeparatorIndex.Add(cmdIndex);
                        }
                        else
                        {
                            cmdIDs[cmdIndex] = cmdGroup[meunItem.cmdIndex];
                            textDisplayStyles[cmdIndex] = (int)SolidWorks.Interop.swconst.swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextBelow;
                            cmdIndex++;
                        }
                    }
                    cmdBox.AddCommands(cmdIDs, textDisplayStyles);

                    //增加分隔符
                    foreach (int index in lstSeparatorIndex)
                    {
                        cmdTab.AddSeparator(cmdBox, cmdIDs[index]);
                    }
                }
            }
            thisAssembly = null;
        }

        public static void ReleaseUI(SwAddin _swAddin)
        {
            m_bhBmp.Dispose();          

            // Removes the group created under m_nUIGroupID; the tabs added by InitUI are not
            // removed here.
            _swAddin.CmdMgr.RemoveCommandGroup(m_nUIGroupID);
        }
    }
}
