/*
 * Finds device driver plugins in the subfolders of a plugin folder, keeps one entry per supported
 * device, and creates a plugin control for a requested device. LoadDeviceDrivers clears the shared
 * list and passes each subfolder DLL to AddPluginDLL. AddPluginDLL reflects over the public
 * non-abstract IPlugin types and records entries through AddPlugin. LoadDeviceDriver later
 * searches that list in order, so DeviceDriverCtrl must be set first because both of its branches
 * write to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using PluginInterface;

namespace DeviceDriver
{
    public class DeviceDriverManager
    {
        private DeviceDriverCtrl DriversCtrl;
        /// <summary>
        /// The list form and AvilableDeviceDrivers share this list by reference, so it is cleared
        /// and refilled in place rather than replaced. Its order decides which plugin FindPlugin
        /// picks.
        /// </summary>
        private List<PluginInfo> AllDriverPlugins = new List<PluginInfo>(10);
        public string DeviceDriverPath { get; set; }
        public DeviceDriverListForm DeviceDriverListForm { get; private set; } = new DeviceDriverListForm();
        /// <summary>
        /// These names are matched against the bare file name with a case-sensitive Contains, and a
        /// match skips the file before it is loaded.
        /// </summary>
        private List<string> IgnoredDLLs = new List<string>(){"SentinelSetupW.dll", "DeviceConnection.dll"};
        /// <summary>
        /// Every Logger.addLine call receives this flag; when it is false, scanning still runs but
        /// nothing is written.
        /// </summary>
        public bool LoggerIsRunning { get; set; }

        public DeviceDriverManager()
        {
            this.DeviceDriverListForm.ReloadDeviceDrivers += new ReloadDeviceDriversHandler(this.LoadDeviceDrivers);
            this.DeviceDriverListForm.DeviceDriverList = AllDriverPlugins;
        }

        public List<PluginInfo> AvilableDeviceDrivers { get { return AllDriverPlugins; } }
        public DeviceDriverCtrl DeviceDriverCtrl { set { DriversCtrl = value; } }

        /// <summary>
        /// Finds the first plugin for the requested code and version byte, or else the one for the
        /// fixed fallback pair. The chosen entry becomes the active one, and a new instance of its
        /// TypeName is created from its DLL path. Returns null and clears the active entry when
        /// neither lookup matches.
        /// </summary>
        public PluginControl LoadDeviceDriver(string manufacturerCode, string typeID)
        {
            PluginControl ctrl = null;
            int index = this.FindPlugin(new PluginInfo(manufacturerCode, typeID));

            if (index < 0)
            {
                index = this.FindPlugin(new PluginInfo("AMT", "XX"));
            }

            if (0 <= index)
            {
                DriversCtrl.ActivePluginInfo = AllDriverPlugins[index];
                ctrl = (PluginControl)Assembly.LoadFile(AllDriverPlugins[index].DLLName).CreateInstance(AllDriverPlugins[index].TypeName);
            }
            else
            {
                DriversCtrl.ActivePluginInfo = null;
            }
            return ctrl;
        }

        private int FindPlugin(PluginInfo device)
        {
            int index = -1;

            // The condition stops at the first match, so earlier list entries win when several
            // plugins support the same device.
            for (int i = 0; index == -1 && i < AllDriverPlugins.Count; i++)
            {
                if (AllDriverPlugins[i].IsDeviceSupported(device))
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Only files directly inside the immediate subfolders of DeviceDriverPath are examined,
        /// not the folder itself or deeper levels. The log is reset on every reload.
        /// </summary>
        public void LoadDeviceDrivers()
        {
            AllDriverPlugins.Clear();
            Logger.deleteLogFile();
            if (Directory.Exists(DeviceDriverPath))
            {
                foreach (string directory in Directory.GetDirectories(DeviceDriverPath))
                {
                    Logger.addLine("DIRECTORY: " + directory, LoggerIsRunning);
                    foreach (string fileDLL in Directory.GetFiles(directory))
                    {
                        FileInfo dllInfo = new FileInfo(fileDLL);
                        Logger.addLine("  FILE: " + dllInfo.Name, LoggerIsRunning);
                        // The extension check ignores case, so a file ending in ".DLL" is
                        // loaded too.
                        if (dllInfo.Extension.Equals(".dll", StringComparison.OrdinalIgnoreCase))
                        {
                            Logger.addLine("    - IsDll", LoggerIsRunning);
                            this.AddPluginDLL(Path.Combine(directory, dllInfo.Name));
                        }
                    }
                }

                this.DeviceDriverListForm.DisplayDeviceDriverList();
            }
            else
            {
                MessageBox.Show(string.Format("Plugin folder ('{0}') is missing.", DeviceDriverPath), "Loading Device Drivers");
            }
        }


        private void AddPluginDLL(string fileNameDLL)
        {
            try
            {
                FileInfo file = new FileInfo(fileNameDLL);

                if (this.IgnoredDLLs.Contains(file.Name))
                {
                    return;
                }
                // A load error, an unreadable type list or a file version that Version cannot
                // parse is caught below and traced, and the rest of this DLL is skipped. Entries
                // already added from it stay.
                Assembly asm = System.Reflection.Assembly.LoadFrom(fileNameDLL);
                foreach (Type type in asm.GetTypes())
                {
                    Logger.addLine("    TYPE: " + type.ToString(), LoggerIsRunning);
                    if (type.IsPublic)
                    {
                        Logger.addLine("      - IsPublic", LoggerIsRunning);
                        if (!type.IsAbstract)
                        {
                            Logger.addLine("      - IsAbstract", LoggerIsRunning);
                            Type typePluginInterface = type.GetInterface("PluginInterface.IPlugin", true);
                            if (typePluginInterface != null)
                            {
                                Logger.addLine("      INTERFACE: " + typePluginInterface.ToString(), LoggerIsRunning);
                                // Attributes come from the assembly, not from the type, so every
                                // IPlugin type is paired with every MeterAttribute in its
                                // assembly. Two such types in one DLL give two equal entries with
                                // the same version, and AddPlugin keeps only the first.
                                Attribute[] attrs = Attribute.GetCustomAttributes(asm);
                                Logger.addLine("        NUMBER OF ATTRIBUTES: " + attrs.Length.ToString(), LoggerIsRunning);
                                foreach (System.Attribute attr in attrs)
                                {
                                    Logger.addLine("          ATTRIBUTE: " + attr.ToString(), LoggerIsRunning);
                                    if (attr is MeterAttribute)
                                    {
                                        MeterAttribute meterAttribute = (attr as MeterAttribute);
                                        this.AddPlugin(new PluginInfo(fileNameDLL, new Version(FileVersionInfo.GetVersionInfo(fileNameDLL).FileVersion), asm.GetName().Name, type.Namespace + "." + type.Name, meterAttribute.DeviceName, meterAttribute.DeviceDescription, meterAttribute.Manufacturercode, meterAttribute.Versionbytes));
                                        Logger.addLine("            PLUGIN: " + meterAttribute.DeviceName, LoggerIsRunning);
                                    }
                                }
                            }
                            typePluginInterface = null;
                        }
                    }
                }
                asm = null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }


        private void AddPlugin(PluginInfo plugin)
        {
            int index = -1;

            for (int i = 0; i < AllDriverPlugins.Count; i++)
            {
                if (AllDriverPlugins[i].Equals(plugin))
                {
                    index = i;
                }
            }
            if (index == -1)
            {
                AllDriverPlugins.Add(plugin);
            }
            else
            {
                if (AllDriverPlugins[index] < plugin)
                {
                    AllDriverPlugins.Remove(AllDriverPlugins[index]);
                    AllDriverPlugins.Add(plugin);
                }
            }
        }
    }
}
