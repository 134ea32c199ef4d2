// Stand-in for the CefSharp package's global entry points and start-up settings (the embedded Chromium browser).
// The browser is a renderer and is not rebuilt here: these members only keep the state the
// analyzer reads back (whether the browser is initialized); no native browser process starts.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static void EnableHighDPISupport()
        {
        }

        public static bool Initialize(WinForms.CefSettings settings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }

    public static class CefSharpSettings
    {
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
        public static bool ShutdownOnExit { get; set; }
    }

    public enum LogSeverity
    {
        Default, Verbose, Info, Warning, Error, Disable
    }

    public interface IBrowserProcessHandler
    {
    }

    public interface ISchemeHandlerFactory
    {
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public string DomainName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    /// <summary>Holds the native library loaded; the stand-in has none to load.</summary>
    public class CefLibraryHandle : IDisposable
    {
        public CefLibraryHandle(string path)
        {
        }

        public void Dispose()
        {
        }
    }

    public static class DependencyChecker
    {
        /// <summary>The stand-in has no native files, so there is nothing to check.</summary>
        public static void AssertAllDependenciesPresent(string locale, string localesDirPath, string resourcesDirPath, bool packLoadingDisabled, string browserSubprocessPath)
        {
        }
    }
}

namespace CefSharp.SchemeHandler
{
    /// <summary>Serves a folder's files under a custom scheme; no page is loaded by the stand-in.</summary>
    public class FolderSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public FolderSchemeHandlerFactory(string rootFolder, string schemeName, string hostName, string defaultPage, System.IO.FileShare resourceFileShare)
        {
        }
    }
}

namespace CefSharp.WinForms
{
    /// <summary>The settings the analyzer sets before it starts the browser; the stand-in only keeps them.</summary>
    public class CefSettings
    {
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public string BrowserSubprocessPath { get; set; }
        public string LocalesDirPath { get; set; }
        public string ResourcesDirPath { get; set; }
        public bool PackLoadingDisabled { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        private readonly List<CefCustomScheme> schemes = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            schemes.Add(scheme);
        }

        public void DisableGpuAcceleration()
        {
            CefCommandLineArgs["disable-gpu"] = "1";
        }
    }
}
