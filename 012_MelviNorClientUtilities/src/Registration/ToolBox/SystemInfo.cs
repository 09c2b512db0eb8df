/*
 * Reads hardware and operating system properties through WMI queries on Win32_ classes. The spec
 * table maps each Type value to a class name and a property name. Get looks up that pair and
 * returns the property of the first instance as a string, turning any failure into null.
 * LogSystemInfo writes the OS version, physical memory and all processor properties to the log.
 * Two further methods read the processor name and address width directly.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows.Forms;

namespace MelviNor.Client.Utilities.Registration.ToolBox
{
    internal static class SystemInfo
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pairs a WMI class suffix with a property name; an empty property name means every
        /// property, which only LogSystemInfo handles.
        /// </summary>
        class Info
        {
            internal string TableName { get; private set; }
            internal string MethodName { get; private set; }
            internal Info(string tableName, string methodName)
            {
                TableName = tableName;
                MethodName = methodName;
            }
        }

        /// <summary>
        /// Each of the 13 Type values has an entry, so the lookup in Get does not miss for any
        /// defined value.
        /// </summary>
        private static Dictionary<Type, Info> spec = new Dictionary<Type, Info>{
            { Type.ProcessorID, new Info("Processor", "ProcessorId") },
            { Type.BaseBoardSerialNumber, new Info("BaseBoard", "SerialNumber") },
            { Type.BaseBoardProduct, new Info("BaseBoard", "Product") },
            { Type.BaseBoardManufacturer, new Info("BaseBoard", "Manufacturer") },
            { Type.DiskDriveSignature, new Info("DiskDrive", "Signature") },
            { Type.VideoControllerCaption, new Info("VideoController", "Caption") },
            { Type.PhysicalMediaSerialNumber, new Info("PhysicalMedia", "SerialNumber") },
            { Type.BiosVersion, new Info("BIOS", "Version") },
            { Type.BiosManufacturer, new Info("BIOS", "Manufacturer") },
            { Type.WindowsSerialNumber, new Info("OperatingSystem", "SerialNumber") },
            { Type.PhysicalMemory, new Info("ComputerSystem", "TotalPhysicalMemory") },
            { Type.WindowsVersion, new Info("OperatingSystem", "Version") },
            { Type.Processor, new Info("Processor", "") },
        };

        internal enum Type
        {
            ProcessorID, BaseBoardSerialNumber, BaseBoardProduct, BaseBoardManufacturer,
            DiskDriveSignature, VideoControllerCaption, PhysicalMediaSerialNumber, BiosVersion,
            BiosManufacturer, WindowsSerialNumber,
            Processor, PhysicalMemory, WindowsVersion
        }

        internal static String Get(Type type)
        {
            try
            {
                // Any exception is swallowed and returns null; Type.Processor, with its empty
                // property name, also ends as null through RunQuery's own handling.
                return RunQuery(spec[type].TableName, spec[type].MethodName);
            }
            catch
            {
                return null;
            }
        }

        private static String RunQuery(String TableName, String MethodName)
        {
            // Only the first instance enumerated is read, e.g. with two disk drives only one
            // Signature is used; no instances returns null.
            var mgmtObj = new ManagementObjectSearcher("Select * from Win32_" + TableName);

            foreach (var o in mgmtObj.Get())
            {
                var manageObj = (ManagementObject)o;
                try
                {
                    var obj = manageObj[MethodName];
                    // A property that is present but null returns null, the same as a failed read.
                    return (obj == null) ? null : obj.ToString();
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }

        public static void LogSystemInfo()
        {
            var listInfo = new List<Type>();
            listInfo.Add(Type.WindowsVersion);
            listInfo.Add(Type.PhysicalMemory);
            listInfo.Add(Type.Processor);

            try
            {
                foreach (var info in listInfo)
                {
                    var mgmtObj = new ManagementObjectSearcher("Select * from Win32_" + spec[info].TableName);

                    foreach (var o in mgmtObj.Get())
                    {
                        // The start line is written once per instance, while the end line below is
                        // written once per class, even when no instance exists.
                        log.InfoFormat("<= Start Displaying Info for {0}", spec[info].TableName);

                        var manageObj = (ManagementObject)o;
                        if (!String.IsNullOrEmpty(spec[info].MethodName))
                        {
                            try
                            {
                                var obj = manageObj[spec[info].MethodName];

                                if (spec[info].MethodName.ToUpper() == "TOTALPHYSICALMEMORY")
                                {
                                    // The value in bytes is divided by 1048576 and rounded to
                                    // whole megabytes, e.g. 8589934592 bytes logs 8192 MB.
                                    log.InfoFormat("{0} : {1} MB", spec[info].MethodName, Convert.ToString(Math.Round(Convert.ToDouble(manageObj.Properties["TotalPhysicalMemory"].Value) / 1048576, 0)));
                                }
                                else
                                {
                                    log.InfoFormat("{0} : {1}", spec[info].MethodName, obj);
                                }

                            }
                            catch (Exception ex)
                            {
                                // A failed property read is logged and the loop moves on; a
                                // failure outside this block ends all remaining logging through
                                // the outer catch.
                                log.ErrorFormat("Failed to log {0}", spec[info].TableName);
                                log.Error(ex.Message);
                                log.Error(ex.StackTrace);
                            }
                        }
                        else
                        {
                            // Display all properties with value
                            foreach (var property in manageObj.Properties)
                            {
                                // Reached for Processor, whose empty property name means every
                                // property of each instance is logged with its value.
                                log.InfoFormat("{0} : {1}", property.Name, property.Value);
                            }
                        }
                    }

                    log.InfoFormat("<= End of Displaying Info for {0}", spec[info].TableName);
                }

                log.InfoFormat("OS Version: {0}", Environment.OSVersion);
            }
            catch (Exception ex)
            {
                log.Error("Failed to log system Info");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Check if the processor is Intel 11th generation or not
        /// </summary>
        /// <returns></returns>
        public static bool IsProcessorIntel11thGen()
        {
            // Stays false when the query fails or no processor instance has a Name property.
            bool result = false;
            try
            {
                string methodName = "Name";
                var mgmtObj = new ManagementObjectSearcher("Select * from Win32_Processor");
                foreach (var o in mgmtObj.Get())
                {
                    var manageObj = (ManagementObject)o;
                    foreach (var property in manageObj.Properties)
                    {
                        // The property name match ignores case, and the first processor instance
                        // that has Name decides the result.
                        if (property.Name.ToLower().Equals(methodName.ToLower()))
                        {
                            // A null Name reaches the check as null, whose ToLower throws; the
                            // catch below logs it and false is returned.
                            return CheckProcessorNameIfIntel11thGen(property?.Value?.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Failed to get processor details for IsProcessorIntel11thGen: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Check the processor name if it is Intel 11th gen
        /// </summary>
        /// <param name="processorName"></param>
        /// <returns></returns>
        private static bool CheckProcessorNameIfIntel11thGen(string processorName)
        {
            //To cover all the edge cases by our best to understand, inorder to identify the Intel 11th generation CPU by the ProcessorName input
            // Examples:    11th Gen Intel(R) Core(TM) i7-1165G7 @ 2.80GHz
            //              Intel(R) Core(TM) i7-1165G7 @ 2.80GHz
            //              Intel(R) Core(TM) i7-11650G7 @ 2.80GHz
            string intel11thText = "11th Gen";
            string intelText = "Intel";
            string coreText = "Core";
            string intel11thTextPascal = "11";

            // Returns false here only for names that contain "core" but not "intel"; names without
            // "core" go on to the checks below.
            if (!processorName.ToLower().Contains(intelText.ToLower()) && processorName.ToLower().Contains(coreText.ToLower()))
            {
                return false;
            }
            // A name that includes "11th gen" in any case counts at once, e.g. "11th Gen Intel(R)
            // Core(TM) i7-1165G7 @ 2.80GHz".
            if (processorName.ToLower().Contains(intel11thText.ToLower()))
            {
                return true;
            }

            var processorNameList = processorName.Split('-');

            // No Split means the processor name doesn't contain my logic that made to identify
            // So, returning the value false as of now
            if (processorNameList.Count() <= 1)
            {
                // With no hyphen there is no model number to inspect, so the result is false.
                return false;
            }
            // The text after the first hyphen is checked: "i7-1165G7" gives "1165G7", whose first
            // two characters "11" match, while "i7-10510U" gives "10" and false.
            if (processorNameList[1].Substring(0, 2).ToLower().Contains(intel11thTextPascal))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get the processor Address Width to know whether it is 64 bit or not
        /// Ex: 32 -> Not 64bit
        ///     64 -> 64 bit
        /// </summary>
        /// <returns></returns>
        public static string GetProcessorAddresWidth()
        {
            // Returns the AddressWidth of the first processor instance that has it, e.g. "64" or
            // "32", or an empty string if none is found or the query throws.
            try
            {
                string methodName = "AddressWidth";
                var mgmtObj = new ManagementObjectSearcher("Select * from Win32_Processor");
                foreach (var o in mgmtObj.Get())
                {
                    var manageObj = (ManagementObject)o;
                    foreach (var property in manageObj.Properties)
                    {
                        if (property.Name.ToLower().Equals(methodName.ToLower()))
                        {
                            return property.Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Failed to get Processor Address Width: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
            return string.Empty;
        }
    }
}
