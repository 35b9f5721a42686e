// Stands in for SolidWorks' own part: loads the add-in as SolidWorks does, shows the part tab's
// commands as buttons and the active document's custom properties below them.
using Briteza.Pdm.Addin.Solidworks2018;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SwHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            SldWorks swApp = new SldWorks();
            // Without a path argument ActiveDoc stays null, so the property list stays empty.
            if (args.Length > 0)
            {
                swApp.ActiveDoc = new ModelDoc2(args[0]);
            }
            SwAddin addin = new SwAddin();
            // This must come before the tabs are read below, because connecting registers the
            // add-in as the callback object and builds its tabs.
            addin.ConnectToSW(swApp, 1);

            Form form = new Form { Text = "SolidWorks " + string.Join(" ", args), Width = 480, Height = 320 };
            ListBox lstProps = new ListBox { Dock = DockStyle.Fill };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
            // The list is added first so that the panel, added later, docks to the top first and
            // the list fills what is left.
            form.Controls.Add(lstProps);
            form.Controls.Add(panel);
            Action refresh = () =>
            {
                lstProps.Items.Clear();
                ModelDoc2 doc = swApp.ActiveDoc as ModelDoc2;
                if (doc != null)
                {
                    // Configuration-level properties are listed first and file-level ones after,
                    // each with its own prefix.
                    doc.ActiveConfiguration.CustomPropertyManager.Values.ToList().ForEach(o => lstProps.Items.Add("配置: " + o.Key + " = " + o.Value));
                    doc.Extension.FileProperties.Values.ToList().ForEach(o => lstProps.Items.Add("文件: " + o.Key + " = " + o.Value));
                }
            };

            // First throws if the add-in made no tab for parts.
            CommandTab tab = swApp.CommandManager.Tabs.First(o => o.DocType == (int)swDocumentTypes_e.swDocPART);
            foreach (int id in tab.Boxes.SelectMany(o => o.IDs))
            {
                Button btn = new Button { Text = swApp.CommandManager.FindCommand(id).Name, AutoSize = true };
                // A separator shows as a wide left margin on the button of the command it stands
                // before.
                if (tab.Separators.Contains(id))
                {
                    btn.Margin = new Padding(24, 3, 3, 3);
                }
                // Each iteration captures its own id. The list is refreshed so that properties a
                // command wrote show at once.
                btn.Click += (s, e) => { swApp.CommandManager.RunCommand(id); refresh(); };
                panel.Controls.Add(btn);
            }
            // Closing the window disconnects the add-in so it can release its menu.
            form.FormClosed += (s, e) => addin.DisconnectFromSW();
            refresh();
            Application.Run(form);
        }
    }
}
