/*
 * Describes one loaded jurisdiction module and the HTML UI that comes with it. The three-argument
 * constructor finds the module's UI folder under the UI base path by jurisdiction name, lists its
 * subfolders as skins and picks a default. The URL members then build file URLs into that folder.
 * All of them depend on state set by that constructor; after the parameterless constructor the UI
 * path is unset and the skin list is empty.
 */
using System;
using System.Collections.Generic;
using west.tax;
using System.IO;

namespace west.module
{
    public class ModuleMeta
    {
        public ModuleMeta()
        {
        }

        public ModuleMeta(string modulePath, string uiBasePath, string jurisStr)
        {
            mModulePath = modulePath;
            // Enum.Parse ignores case, so "ca" and "CA" give the same value. An unknown name
            // throws out of the constructor, because the parse sits before the try.
            mJuris = (Jurisdiction)Enum.Parse(typeof(Jurisdiction), jurisStr, true);
            // The folder name is the enum's own spelling, not jurisStr, so "ca" with base "ui"
            // looks in ui joined with "CA" by Path.Combine.
            mUiBasePath = Path.Combine(uiBasePath, mJuris.ToString());
            try {
                string[] skinDirs = Directory.GetDirectories(mUiBasePath);
                foreach (string skinDir in skinDirs) {
                    string skinName = Path.GetFileName(skinDir);
                    mSkins.Add(skinName);
                }
                // Lowercase "default" wins over "Default"; otherwise the first folder
                // GetDirectories returned is used, and the code does not fix that order.
                if (mSkins.Contains("default")) {
                    mDefaultSkin = "default";
                } else if (mSkins.Contains("Default")) {
                    mDefaultSkin = "Default";
                } else {
                    mDefaultSkin = mSkins[0];
                }
            } catch (Exception ex) {
                // A missing UI folder, or one with no subfolders, lands here; the error is logged
                // and DefaultSkin stays the empty string.
                mLogger.Error("While getting module skins: {0}: {1}", ex.Message, ex.StackTrace);
            }
        }

        public Jurisdiction Juris
        {
            get
            {
                return mJuris;
            }
            set
            {
                mJuris = value;
            }
        }

        public string ModulePath
        {
            get
            {
                return mModulePath;
            }
            set
            {
                mModulePath = value;
            }
        }

        public String DefaultSkin
        {
            get
            {
                return mDefaultSkin;
            }
        }

        public List<string> Themes
        {
            get
            {
                // Returns the live list, so a caller that changes it changes this object's skins.
                return mSkins;
            }
        }

        public string BaseUrl
        {
            get
            {
                return "file:///" + mUiBasePath;
            }
        }

        public string GetSkinBaseUrl(string skinName)
        {
            return "file:///" + Path.Combine(mUiBasePath, $"{skinName}\\");
        }
        public string GetSkinUrl(string skinName, string pageName)
        {
            return GetSkinBaseUrl(skinName) + pageName;
        }
        public string GetSkinMainUrl(string skinName)
        {
            return GetSkinUrl(skinName, "main.html");
        }

        public string DefaultMainUrl
        {
            get
            {
                return GetSkinUrl(mDefaultSkin, "main.html");
            }
        }

        private static NLog.Logger mLogger = NLog.LogManager.GetCurrentClassLogger();
        private string mModulePath;
        private string mUiBasePath;
        private Jurisdiction mJuris = Jurisdiction.CA;
        private List<string> mSkins = new List<string>();
        private string mDefaultSkin = "";
    }
}
