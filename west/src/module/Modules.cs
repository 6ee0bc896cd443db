/*
 * Finds jurisdiction plug-in assemblies in a folder by file-name pattern, loads them, and
 * registers the calculator types they export. Tax calculators are handed to TaxCalculator;
 * guideline support calculators go to GdlSupportCalculatorFactory, with a ModuleMeta entry added
 * to LoadedModules. Tax modules are loaded before support modules, and a failure in one file is
 * logged without stopping the others. All state is static, so calling LoadModules again repeats
 * every registration call and overwrites LoadedModules entries by jurisdiction.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Text.RegularExpressions;
using west.support.state;
using west.support;
using west.tax;

namespace west.module
{
    public sealed class Modules
    {
        private static NLog.Logger mLogger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Keyed by Jurisdiction with a ModuleMeta value. In this class only support modules add
        /// entries, and a later module for the same jurisdiction replaces the earlier one.
        /// </summary>
        public static Hashtable LoadedModules = new Hashtable();

        public static readonly string TaxModulePattern = "west.tax.*.dll";
        public static Regex TaxModuleRe = new Regex(@"^west\.tax\.(?<juris>[^\.]+)\.dll$", RegexOptions.IgnoreCase);

        public static readonly string SupportCalcModulePattern = "west.support.state.*.dll";
        /// <summary>
        /// The state group takes the text between the prefix and ".dll", and that text may not
        /// contain a dot.
        /// </summary>
        public static Regex SupportCalcModuleRe = new Regex(@"^west\.support\.state\.(?<state>[^\.]+)\.dll$", RegexOptions.IgnoreCase);

        public static void LoadModules()
        {
            // Uses the process's current directory, which need not be the executable's folder.
            LoadModules(Environment.CurrentDirectory);
        }

        public static void LoadModules(string modDir)
        {
            LoadTaxModules(modDir);
            LoadSupportModules(modDir);
        }

        private static void LoadSupportModules(string modDir)
        {
            string[] modPaths = Directory.GetFiles(modDir, SupportCalcModulePattern);
            foreach (string modPath in modPaths) {
                // Each file gets its own try, so one bad assembly is logged and the loop moves on
                // to the next file.
                try {
                    LoadSupportModule(modPath);
                } catch (Exception ex) {
                    mLogger.ErrorException($"Exception while loading module file, {modPath}", ex);
                }
            }
        }

        private static void LoadTaxModules(string modDir)
        {
            String[] modPaths = Directory.GetFiles(modDir, TaxModulePattern);
            foreach (String modPath in modPaths) {
                try {
                    LoadTaxModule(modPath);
                } catch (Exception ex) {
                    mLogger.ErrorException(string.Format("Exception while loading module file, {0}", modPath), ex);
                }
            }
        }

        private static void LoadSupportModule(string modPath)
        {
            mLogger.Info("Loading state guideline support module assembly {0}", modPath);
            var modAssembly = Assembly.LoadFile(modPath);
            foreach (var t in modAssembly.GetExportedTypes()) {
                // IsSubclassOf is false for GdlSupportCalculatorBase itself, so only derived types
                // are taken.
                if (t.IsSubclassOf(typeof(GdlSupportCalculatorBase))) {
                    var modFilename = Path.GetFileName(modPath);
                    Match supportCalcMatch = SupportCalcModuleRe.Match(modFilename);

                    // The state comes from the file name, not the type. For
                    // west.support.state.CA.dll the group is "CA", lowered to "ca" and parsed
                    // ignoring case. A name the glob accepts but the regex rejects, such as one
                    // with an extra dot, gives an empty group; Enum.Parse then throws and
                    // LoadSupportModules logs the file.
                    var stateString = supportCalcMatch.Groups["state"].Value.ToLower();
                    Jurisdiction juris = (Jurisdiction)Enum.Parse(typeof(Jurisdiction), stateString, true);
                    // The UI base is the "ui" folder beside the assembly; ModuleMeta then appends
                    // the jurisdiction name to it.
                    LoadedModules[juris] = new ModuleMeta(modPath, Path.Combine(Path.GetDirectoryName(modPath), "ui"), stateString);
                    mLogger.Info("Registering {0} state guideline support calculator", stateString);

                    GdlSupportCalculatorFactory.Register(juris, t);
                    // Only the first matching type in an assembly is registered; any later types
                    // are never examined.
                    break;
                } else {
                    mLogger.Info("Skipping type {0} in module {1}. It is not derived from west.support.state.GdlSupportCalculator", t.Name, modPath);
                }
            }
        }

        private static void LoadTaxModule(string modPath)
        {
            mLogger.Info("Loading tax module assembly {0}", modPath);
            var modAssembly = Assembly.LoadFile(modPath);
            foreach (var t in modAssembly.GetExportedTypes()) {
                if (t.IsSubclassOf(typeof(TaxCalculator))) {
                    try {
                        object[] attributes = t.GetCustomAttributes(typeof(TaxCalculatorAttribute), true);
                        // The exact-type test skips types with no attribute and also types whose
                        // attribute is a subclass of TaxCalculatorAttribute.
                        if (attributes.Length == 0 || attributes[0].GetType() != typeof(TaxCalculatorAttribute)) {
                            continue;
                        }
                        TaxCalculatorAttribute tca = (TaxCalculatorAttribute)attributes[0];
                        mLogger.Info("Registering {0} {1} {2} tax calculator", tca.Juris, tca.Year, tca.calculatorType);
                        TaxCalculator.RegisterTaxCalculator(t);
                    } catch (IndexOutOfRangeException) {
                        mLogger.Info("Skipping abstract base type {0}.", t.Name);
                    } catch (InvalidCastException ex) {
                        mLogger.Info("Skipping type {0}. It is not derived from TaxCalculatorAttribute.", ex.Source);
                    }
                }
            }
        }
    }
}
