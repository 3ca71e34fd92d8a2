using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SetupObject
{
    private const string _NO_BUNDLES_SYMBOL = ";USING_LOCAL_BUNDLES";

    public enum SETUP_PLATFORM
    {
        GOOGLE_PLAY, APTOIDE, AMAZON, PLAYPHONE, iOS, WP, WEB
    }

	public string text;

    public SETUP_PLATFORM platform;

    protected string _projectPath;

    protected string _projectName;

    protected string _projectVersion;

    protected string _projectMode;

    protected string _projectSymbols;

    protected bool _noBundles;

    protected bool _useCustomKeystore;

    protected string _ksUsername;

    protected string _ksPassword;

    protected string _ksPath;

    protected Action _preCallback;

    protected Action _postCallback;

	public SetupObject()
	{
        _projectPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
        _projectName = String.Empty;
        _projectVersion = String.Empty;
        _projectMode = String.Empty;
        _projectSymbols = String.Empty;
        _noBundles = false;
        _preCallback = null;
        _postCallback = null;

        text = string.Empty;
        platform = SETUP_PLATFORM.GOOGLE_PLAY;
	}

    public SetupObject(string projectPath)
    {
        _projectPath = projectPath;
        _projectName = String.Empty;
        _projectVersion = String.Empty;
        _projectMode = String.Empty;
        _projectSymbols = String.Empty;
        _noBundles = false;
        _preCallback = null;
        _postCallback = null;

        text = string.Empty;
        platform = SETUP_PLATFORM.GOOGLE_PLAY;
    }

    public SetupObject(string name, string version, string mode, bool noBundles, Action preCallback, Action postCallback, bool customKeystore = false, string ksUsername = "",
        string ksPassword = "", string ksPath = "")
    {
        _projectPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
        _projectName = name;
        _projectVersion = version;
        _projectMode = mode;
        _projectSymbols = String.Empty;
        _noBundles = noBundles;
        _preCallback = preCallback;
        _postCallback = postCallback;
        _useCustomKeystore = customKeystore;
        _ksUsername = ksUsername;
        _ksPassword = ksPassword;
        _ksPath = ksPath;

        text = string.Empty;
        platform = SETUP_PLATFORM.GOOGLE_PLAY;
    }

    public string ProjectName
    {
        get
        {
            return _projectName;
        }
    }

    public string ProjectVersion
    {
        get
        {
            return _projectVersion;
        }
    }
    
    public string ProjectMode
    {
        get
        {
            return _projectMode;
        }
    }

    public string ProjectFileName
    {
        get
        {
            return _projectName + "_" + platform + "_" + _projectMode;
        }
    }

    public Action PreCallback
    {
        get
        {
            return _preCallback;
        }
    }

    public Action PostCallback
    {
        get
        {
            return _postCallback;
        }
    }

    public bool UseCustomKeystore
    {
        get
        {
            return _useCustomKeystore;
        }
    }

    public string KeystoreUsername
    {
        get
        {
            return _ksUsername;
        }
    }

    public string KeystorePassword
    {
        get
        {
            return _ksPassword;
        }
    }

    public string KeystorePath
    {
        get
        {
            return _ksPath;
        }
    }

    public void Setup()
    {
        switch (platform)
        {
            case SETUP_PLATFORM.GOOGLE_PLAY:
                GooglePlay_Setup();
                break;

            case SETUP_PLATFORM.APTOIDE:
                Aptoide_Setup();
                break;

            case SETUP_PLATFORM.AMAZON:
                Amazon_Setup();
                break;

            case SETUP_PLATFORM.PLAYPHONE:
                PlayPhone_Setup();
                break;

            case SETUP_PLATFORM.iOS:
                iOS_Setup();
                break;

            case SETUP_PLATFORM.WP:
                WP_Setup();
                break;

            case SETUP_PLATFORM.WEB:
                Web_Setup();
                break;
        }
    }

    public virtual void GooglePlay_Setup()
    {
        text = "--- GooglePlay_Setup ---\n";
        platform = SETUP_PLATFORM.GOOGLE_PLAY;

        text+="--- Setting GooglePlay_Setup Scripting Symbols ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset");

        List<string> newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("scriptingDefineSymbols"))
            {
                myLines[i] = "  scriptingDefineSymbols:\n    7: " + _projectSymbols + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty);
            }
            else if(myLines[i].Contains(" 7: "))
            {
                continue;
            }
            else if(myLines[i].Contains("m_ShowUnitySplashScreen"))
            {
                myLines[i] = "  m_ShowUnitySplashScreen: 0";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset", newLines.ToArray());
        
        text +="--- Setting GooglePlay Unity Services ---\n";
        myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        newLines = new List<string>();

        for(int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("m_Enabled") && (myLines[i-1].Contains("UnityPurchasingSettings") || myLines[i-1].Contains("UnityAnalyticsSettings")))
            {
                myLines[i] = "    m_Enabled: 1";
            }
            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        text+="\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void Aptoide_Setup()
    {
        text = "--- Aptoide_Setup ---\n";
        platform = SETUP_PLATFORM.APTOIDE;

        text+="--- Setting Aptoide_Setup Scripting Symbols ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset");

        List<string> newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if (myLines[i].Contains("scriptingDefineSymbols"))
            {
                myLines[i] = "  scriptingDefineSymbols:\n    7: " + _projectSymbols + ";UNITY_APTOIDE" + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty);
            }
            else if (myLines[i].Contains(" 7: "))
            {
                continue;
            }
            else if (myLines[i].Contains("m_ShowUnitySplashScreen"))
            {
                myLines[i] = "  m_ShowUnitySplashScreen: 0";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset", newLines.ToArray());

        text+="--- Setting Aptoide Unity Services ---\n";
        myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if (myLines[i].Contains("m_Enabled") && (myLines[i-1].Contains("UnityPurchasingSettings") || myLines[i-1].Contains("UnityAnalyticsSettings")))
            {
                myLines[i] = "    m_Enabled: 1";
            }
            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        text+="\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void Amazon_Setup()
    {
        text = "--- Amazon_Setup ---\n";
        platform = SETUP_PLATFORM.AMAZON;

        text+="--- Setting Amazon_Setup Scripting Symbols ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset");

        List<string> newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if (myLines[i].Contains("scriptingDefineSymbols"))
            {
                myLines[i] = "  scriptingDefineSymbols:\n    7: " + _projectSymbols + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty);
            }
            else if (myLines[i].Contains(" 7: "))
            {
                continue;
            }
            else if (myLines[i].Contains("m_ShowUnitySplashScreen"))
            {
                myLines[i] = "  m_ShowUnitySplashScreen: 0";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset", newLines.ToArray());

        text+="--- Setting Amazon Unity Services ---\n";
        myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if (myLines[i].Contains("m_Enabled") && myLines[i-1].Contains("UnityPurchasingSettings"))
            {
                myLines[i] = "    m_Enabled: 0";
            }
            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        text+="\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void PlayPhone_Setup()
    {
        text = "--- PlayPhone_Setup ---\n";
        platform = SETUP_PLATFORM.PLAYPHONE;

        text += "--- Setting PlayPhone_Setup Scripting Symbols ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset");

        List<string> newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if (myLines[i].Contains("scriptingDefineSymbols"))
            {
                myLines[i] = "  scriptingDefineSymbols:\n    7: " + _projectSymbols + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty);
            }
            else if (myLines[i].Contains(" 7: "))
            {
                continue;
            }
            else if (myLines[i].Contains("m_ShowUnitySplashScreen"))
            {
                myLines[i] = "  m_ShowUnitySplashScreen: 0";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset", newLines.ToArray());

        text += "--- Setting Playphohne Unity Services ---\n";
        myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if (myLines[i].Contains("m_Enabled") &&  myLines[i - 1].Contains("UnityPurchasingSettings"))
            {
                myLines[i] = "    m_Enabled: 0";
            }
            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        string androidManifestFile = File.ReadAllText(_projectPath + "/Assets/Plugins/Android/AndroidManifest.xml");

        if (_projectMode.Equals("Store"))
        {
            androidManifestFile = androidManifestFile.Replace("\"android:name=\"com.playphone.psgn.DEBUG\" android:value=\"1\"", "\"android:name=\"com.playphone.psgn.DEBUG\" android:value=\"0\"");
        }
        else
        {
            androidManifestFile = androidManifestFile.Replace("\"android:name=\"com.playphone.psgn.DEBUG\" android:value=\"0\"", "\"android:name=\"com.playphone.psgn.DEBUG\" android:value=\"1\"");
        }

        androidManifestFile = androidManifestFile.Replace(" android:targetSdkVersion=\"14\" ", string.Empty);

        File.WriteAllText(_projectPath + "/Assets/Plugins/Android/AndroidManifest.xml", androidManifestFile);

        text += "\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void iOS_Setup()
    {
        text = "--- iOS_Setup ---\n";
        platform = SETUP_PLATFORM.iOS;

        text+="--- Setting iOS Scripting Symbols ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset");

        List<string> newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("scriptingDefineSymbols"))
            {
                myLines[i] = "  scriptingDefineSymbols:\n    4: " + _projectSymbols + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty);
            }
            else if(myLines[i].Contains(" 4: "))
            {
                continue;
            }
            else if(myLines[i].Contains("m_ShowUnitySplashScreen"))
            {
                myLines[i] = "  m_ShowUnitySplashScreen: 0";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset", newLines.ToArray());
        
        text+="--- Setting iOS Unity Services ---\n";
        myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        newLines = new List<string>();

        for(int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("m_Enabled") && (myLines[i-1].Contains("UnityPurchasingSettings") || myLines[i-1].Contains("UnityAnalyticsSettings")))
            {
                myLines[i] = "    m_Enabled: 1";
            }
            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        text+="\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void WP_Setup()
    {
        text = "--- WP_Setup ---\n";
       platform = SETUP_PLATFORM.WP;

        text+="--- Setting WP_Setup Scripting Symbols ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset");

        List<string> newLines = new List<string>();

        for (int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("scriptingDefineSymbols"))
            {
                myLines[i] = "  scriptingDefineSymbols:\n    14: " + _projectSymbols + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty) + "\n    15: " 
                    + _projectSymbols + (_noBundles ? _NO_BUNDLES_SYMBOL : string.Empty);
            }
            else if(myLines[i].Contains(" 14: ") || myLines[i].Contains(" 15: "))
            {
                continue;
            }
            else if(myLines[i].Contains("m_ShowUnitySplashScreen"))
            {
                myLines[i] = "  m_ShowUnitySplashScreen: 1";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/ProjectSettings.asset", newLines.ToArray());

        text +="--- Setting WP Unity Services ---\n";
        myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        newLines = new List<string>();

        for(int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("m_Enabled") && (myLines[i-1].Contains("UnityPurchasingSettings") || myLines[i-1].Contains("UnityAnalyticsSettings")))
            {
                myLines[i] = "    m_Enabled: 1";
            }

            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        text+="\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void Web_Setup()
    {
        text = "--- Web_Setup ---\n";
        platform = SETUP_PLATFORM.WEB;

        text+="--- Setting Web Unity Services ---\n";
        string[] myLines = File.ReadAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset");

        List<string> newLines = new List<string>();

        for(int i = 0; i < myLines.Length; i++)
        {
            if(myLines[i].Contains("m_Enabled") && myLines[i-1].Contains("UnityPurchasingSettings"))
            {
                myLines[i] = "    m_Enabled: 0";
            }
            newLines.Add(myLines[i]);
        }

        File.WriteAllLines(_projectPath + "/ProjectSettings/UnityConnectSettings.asset", newLines.ToArray());

        text+="\n *<*<*<*<*< Setup DONE >*>*>*>*>*";
        Debug.Log(text);
    }

    public virtual void Clear_All()
    {
    }
    
    public void Clear_Folders()
    {
        Clear_Subdirectory(Application.dataPath);  
    }

    public void Clear_Subdirectory(string pathDir)
    {
        string[] subDirs = Directory.GetDirectories(pathDir);

        foreach(string dir in subDirs)
        {
            Clear_Subdirectory(dir);
        }

        string[] files = Directory.GetFiles(pathDir);

        if(Directory.GetDirectories(pathDir).Length == 0)
        {
            if(files.Length == 0 || (files.Length == 1 && 
                files[0].EndsWith(".DS_Store")))
            {
                Directory.Delete(pathDir, true);
                File.Delete(pathDir + ".meta");
            }
        }
    }

    public void Delete_Subdirectory(string pathDir)
    {
        string[] subDirs = Directory.GetDirectories(pathDir);

        foreach(string dir in subDirs)
        {
            Delete_Subdirectory(dir);
        }

        string[] files = Directory.GetFiles(pathDir);

        foreach(string file in files)
        {
            File.Delete(file);
        }

        Directory.Delete(pathDir);
    }

    protected void DirectoryCopy(string sourceDirName, string destDirName)
    {
        // If the destination directory doesn't exist, create it. 
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        // Get the file contents of the directory to copy.
        string[] files = Directory.GetFiles(sourceDirName);

        foreach(string file in files)
        {
            // Create the path to the new copy of the file.
            string temppath = Path.Combine(destDirName, Path.GetFileName(file));

            // Copy the file.
            File.Copy(file, temppath, false);
        }

        string[] dirs = Directory.GetDirectories(sourceDirName);

        foreach(string dir in dirs)
        {
            DirectoryInfo diSourceSubDir = new DirectoryInfo(dir);
            
            // Copy the sub directory by recursively calling the DirectoryCopy method.
            DirectoryCopy(diSourceSubDir.FullName, Path.Combine(destDirName, diSourceSubDir.Name));
        }
    }
}
