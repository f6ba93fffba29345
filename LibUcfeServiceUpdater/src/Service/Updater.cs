/*
 * Downloads, verifies and installs a new release of the application rooted at
 * LibUcfeInfo.RootPath. JustDownloadAndSave builds the descriptor and zip URLs from the repository
 * address and the target Major.Minor. It checks the XML descriptor's version against the target
 * and current versions and against the installed .NET Framework, downloads the zip, compares its
 * SHA-256 with the descriptor and extracts it into UpdaterTemp under the working folder.
 * DeployUpdate must run afterwards: it needs that folder, backs up RootPath, stops or kills the
 * services, copies the new files over RootPath and runs the database step. A failure there copies
 * the backup back; services are then restarted and the temp folder removed. Every step is reported
 * through Log.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;
using Microsoft.Win32;
using System.Xml.Linq;
using System.Linq;
using ServiceController = ServiceControlManager.ServiceController;

namespace Cylarix.LibUcfe.Service
{
  /// <summary>
  /// All instance methods read the shared static LibUcfeInfo settings and RootPath, so the class
  /// itself holds no state between calls.
  /// </summary>
  internal class Updater
  {
    public const string UpdaterImageName = "libucfeserviceupdater";
    public const string LibUcfeServiceImageName = "LibUcfeService";
    public const string LogFileName = "LibUcfeServiceUpdater.log";
    public const string UpdaterTempFolder = "UpdaterTemp";
    public const string BackupFolder = "UpdaterBackup";
    public const string PrintingServiceName = "RenlaNor";
    /// <summary>
    /// Number of attempts per file in CopyFolder, one second apart; the last IOException is
    /// rethrown, so a locked file waits about 9 seconds before failing.
    /// </summary>
    public const int MaxCopyReintentos = 10;
    private static readonly string UpdaterFolder = "<UPDATER_FOLDER>";
    private static readonly string UpdaterUser = "<UPDATER_USER>";
    private static readonly string UpdaterPassword = "<UPDATER_PASSWORD>";
    /// <summary>
    /// Taken from the UrlUpdater appSettings key, with a built-in fallback when the key is absent.
    /// </summary>
    private static readonly string UrlUpdater = System.Configuration.ConfigurationManager.AppSettings["UrlUpdater"] ?? "https://updates.example";

    /// <summary>
    /// Prefers Logs beside the entry assembly, then ../Logs, and falls back to ".".
    /// </summary>
    private static string GetDefaultLogDirectoryName()
    {
      string baseDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
      baseDir = (baseDir != null) ? Path.Combine(baseDir, "Logs") : Directory.GetCurrentDirectory();
      if (!Directory.Exists(baseDir))
      {
        baseDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        // The ".." segment stays literal in the string; Directory.Exists resolves it, so this
        // checks a Logs folder that sits beside the entry assembly's folder.
        baseDir = (baseDir != null) ? Path.Combine(baseDir, "..", "Logs") : Directory.GetCurrentDirectory();
        if (!Directory.Exists(baseDir))
          return ".";
      }
      return baseDir;
    }
    /// <summary>
    /// Only the first level of InnerException is included; deeper inner exceptions are dropped.
    /// Every catch-all block in this class logs through this.
    /// </summary>
    public static string CreateExceptionMsg(string message, Exception ex)
    {
      StringBuilder msg = new StringBuilder();
      msg.AppendLine(message);
      msg.AppendLine(ex.Message);
      msg.AppendLine(ex.StackTrace);
      if (ex.InnerException != null)
      {
        msg.AppendLine(ex.InnerException.Message);
        msg.AppendLine(ex.InnerException.StackTrace);
      }
      return msg.ToString();
    }
    /// <summary>
    /// The log directory is resolved again on each call, and File.AppendAllText creates the file on
    /// first use. Without a timestamp no newline is appended, so the caller must supply it. An I/O
    /// error while writing propagates to the caller.
    /// </summary>
    public static void Log(string message, bool includeDateTime = true)
    {
      Console.WriteLine(message);

      string logFile = Path.Combine(GetDefaultLogDirectoryName(), LogFileName);
      if (includeDateTime)
      {
        DateTime now = DateTime.Now;
        // Each date and time field is formatted by hand as yyyy/MM/dd HH:mm:ss.fff, so the prefix
        // does not depend on the current culture.
        File.AppendAllText(logFile,
          $"{now.Year:0000}/{now.Month:00}/{now.Day:00} " +
          $"{now.Hour:00}:{now.Minute:00}:{now.Second:00}.{now.Millisecond:000} {message}{Environment.NewLine}");
      }
      else
        File.AppendAllText(logFile, $"{message}");
    }

    /// <summary>
    /// A setting of "." means the process's current directory, and null falls back to RootPath. Any
    /// other value is returned unchanged, so a relative path is resolved later against the current
    /// directory.
    /// </summary>
    private string GetWorkingFolder()
    {
      if (LibUcfeInfo.Settings.CarpetaDeTrabajo == ".")
        return Environment.CurrentDirectory;
      else
        return LibUcfeInfo.Settings.CarpetaDeTrabajo ?? LibUcfeInfo.RootPath;
    }

    /// <summary>
    /// The hash is rendered as 64 lowercase hex characters and compared case-insensitively with the
    /// descriptor's. A null descriptor.Hash throws here, and that exception is caught by the
    /// catch-all in JustDownloadAndSave.
    /// </summary>
    private bool ValidateHash(
      byte[] downloadedData, UpdateDescriptor descriptor)
    {
      using (var sha256 = SHA256.Create())
      {
        byte[] sha256Hash = sha256.ComputeHash(downloadedData);
        StringBuilder sBuilder = new StringBuilder();
        foreach (byte t in sha256Hash)
          sBuilder.Append(t.ToString("x2"));
        string hash = sBuilder.ToString();
        if (hash.ToLower() != descriptor.Hash.ToLower())
        {
          Log($"ERROR: el hash calculado de la actualización descargada: {hash}, " +
            $"difiere del informado en el descriptor: {descriptor.Hash}", true);
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Both delegates receive only the bare name, never the full path, and true means skip. For a
    /// folder, skipping drops its whole subtree.
    /// </summary>
    private delegate bool IgnoreCopyFolder(string folderName);
    private delegate bool IgnoreCopyFile(string fileName);


    /// <summary>
    /// Excludes UpdaterTemp, logs, spool and any UpdaterBackup* folder, so earlier backups are not
    /// nested inside new ones. Names match at any depth. The working folder's name is excluded only
    /// when it differs from RootPath. Without that second test, the first CopyFolder call, which
    /// checks RootPath's own name, would skip the entire backup whenever the working folder is
    /// RootPath.
    /// </summary>
    private bool BackupIgnoreFolderDelegate(string folderName)
    {
      if (folderName != null &&
        (folderName.ToLower() == UpdaterTempFolder.ToLower() ||
        folderName.ToLower() == "logs" ||
        folderName.ToLower() == "spool" ||
        folderName.ToLower().StartsWith(BackupFolder.ToLower()) ||
        (folderName.ToLower() == Path.GetFileName(GetWorkingFolder()).ToLower() &&
        !string.Equals(Path.GetFullPath(GetWorkingFolder()).TrimEnd('\\'),
          Path.GetFullPath(LibUcfeInfo.RootPath).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Skips every .log file, case-insensitively, at any depth of the backup.
    /// </summary>
    private bool BackupIgnoreFileDelegate(string fileName)
    {
      if ((fileName != null) && fileName.ToLower().EndsWith(".log"))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Skips any folder named activex, at any depth, both when applying the update and when
    /// restoring the backup.
    /// </summary>
    private bool UpdateIgnoreFolderDelegate(string folderName)
    {
      if ((folderName != null) && (folderName.ToLower() == "activex"))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Files whose base name ends with the updater's image name are never copied by CopyFolder;
    /// Unzip writes those straight into RootPath when replaceUpdater is set. Every .config file is
    /// also skipped, so existing configuration stays in place. For example,
    /// "LibUcfeServiceUpdater.exe.config" has the base name "LibUcfeServiceUpdater.exe", which
    /// fails the first test but is caught by the extension test.
    /// </summary>
    private bool UpdateIgnoreFileDelegate(string fileNameAndExtension)
    {
      string fileName = Path.GetFileNameWithoutExtension(fileNameAndExtension);
      if ((fileName != null) && fileName.ToLower().EndsWith(UpdaterImageName))
        return true;
      else
      {
        string extension = Path.GetExtension(fileNameAndExtension);
        if (!string.IsNullOrEmpty(extension) && (extension.ToLower() == ".config"))
          return true;
        else
          return false;
      }
    }

    /// <summary>
    /// Copies recursively, depth-first: files first, then subfolders. Existing destination files
    /// are overwritten, and destination files missing from the source are left in place. The ignore
    /// test runs on srcFolder's own name before dstFolder is created, so an ignored subtree leaves
    /// no empty folder behind.
    /// </summary>
    private void CopyFolder(string srcFolder, string dstFolder, IgnoreCopyFolder ignoreFolder, IgnoreCopyFile ignoreFile)
    {
      if ((ignoreFolder != null) && ignoreFolder(Path.GetFileName(srcFolder)))
        return;

      if (!Directory.Exists(dstFolder))
        Directory.CreateDirectory(dstFolder);

      string[] files = Directory.GetFiles(srcFolder);
      foreach (string sourcePath in files)
      {
        string fileName = Path.GetFileName(sourcePath);
        if ((ignoreFile != null) && ignoreFile(fileName))
        {
          // No copiar este archivo si debe ser ignorado
          continue;
        }

        string destinationPath = Path.Combine(dstFolder, fileName);

        // Copiar el archivo con manejo de reintentos
        for (int intentos = 1; intentos <= MaxCopyReintentos; intentos++)
        {
          try
          {
            File.Copy(sourcePath, destinationPath, true);
          }
          catch (IOException)
          {
            if (intentos == MaxCopyReintentos) throw;
            Thread.Sleep(1000);
            Log($"Error al copiar el archivo {sourcePath}. Reintentando... ({intentos} de {MaxCopyReintentos})", true);
            continue;
          }
          // Reached only after a successful copy, and ends the retry loop for this file.
          break;
        }
      }

      string[] subFolders = Directory.GetDirectories(srcFolder);
      foreach (string folder in subFolders)
      {
        string folderName = Path.GetFileName(folder);
        if (string.IsNullOrEmpty(folderName))
          continue;

        string destinationFolder = Path.Combine(dstFolder, folderName);

        CopyFolder(folder, destinationFolder, ignoreFolder, ignoreFile);
      }
    }
    /// <summary>
    /// For example, current version 2.4.1 gives &lt;working folder&gt;\UpdaterBackup-2.4.1.
    /// Version.ToString prints only the components that were defined.
    /// </summary>
    private string GetBackupFolder(Version currentVersion)
    {
      return Path.Combine(GetWorkingFolder(), $"{BackupFolder}-{currentVersion}");
    }
    /// <summary>
    /// Deletes, then polls every 50 ms until the folder is gone. With the default 1000 ms the
    /// budget is 20 passes, after which ApplicationException is thrown. Errors from
    /// Directory.Delete itself, such as a locked file, propagate immediately.
    /// </summary>
    private void EnsureFolderDeletion(string folder, int timeout = 1000)
    {
      // Asegurarse de eliminar la carpeta de update si existe, aunque sea necesario esperar un poco
      int totalDelay = 0;
      while (Directory.Exists(folder))
      {
        Directory.Delete(folder, true);
        Thread.Sleep(50);
        totalDelay += 50;
        if (totalDelay >= timeout)
          throw new ApplicationException($"No se ha podido eliminar la carpeta {folder}");
      }
    }
    /// <summary>
    /// Any earlier backup of the same version is removed first, so the copy reflects only the
    /// current RootPath contents.
    /// </summary>
    private string BackupFiles(Version currentVersion)
    {
      string backupFolder = GetBackupFolder(currentVersion);

      Log($"Respaldando UCFE cliente en la carpeta {backupFolder}", true);

      EnsureFolderDeletion(backupFolder);

      CopyFolder(LibUcfeInfo.RootPath, backupFolder, BackupIgnoreFolderDelegate, BackupIgnoreFileDelegate);

      return backupFolder;
    }

    /// <summary>
    /// ExtractToFile without overwrite fails if the file exists, hence the delete first. Parent
    /// folders from the entry path are created; RootPath itself is skipped, and CreateDirectory
    /// does nothing for a folder that already exists.
    /// </summary>
    private void WriteFile(string fileName, ZipArchiveEntry file)
    {
      if (File.Exists(fileName))
        File.Delete(fileName);

      string folder = Path.GetDirectoryName(fileName);
      if (!string.IsNullOrEmpty(folder) && !string.Equals(folder, LibUcfeInfo.RootPath, StringComparison.CurrentCultureIgnoreCase))
        Directory.CreateDirectory(folder);

      file.ExtractToFile(fileName);
    }

    private string GetUpdaterTempFolder()
    {
      return Path.Combine(GetWorkingFolder(), UpdaterTempFolder);
    }

    /// <summary>
    /// Entries of length zero are skipped, which covers directory entries and empty files. Entry
    /// paths keep their subfolders under the destination. For example,
    /// "bin/LibUcfeServiceUpdater.exe" yields the base name "libucfeserviceupdater", so it is
    /// either skipped or written to RootPath\bin rather than to the temp folder.
    /// </summary>
    private void Unzip(
      byte[] downloadedData, bool replaceUpdater)
    {
      // Extraer la información en la carpeta temporal
      string updaterTempFolder = GetUpdaterTempFolder();

      Log($"Descomprimiendo la actualización en la carpeta {updaterTempFolder}", true);

      EnsureFolderDeletion(updaterTempFolder);

      Directory.CreateDirectory(updaterTempFolder);

      // Counts only the entries actually written, so skipped updater files and empty entries are
      // excluded.
      int total = 0;
      using (MemoryStream ms = new MemoryStream(downloadedData))
      using (ZipArchive archive = new ZipArchive(ms))
      {
        foreach (ZipArchiveEntry file in archive.Entries)
        {
          if (file.Length > 0)
          {
            string fileName = Path.GetFileNameWithoutExtension(file.FullName).ToLower();

            if (fileName == UpdaterImageName && !replaceUpdater)
            {
              // Saltear realizar la actualización del servicio updater
              continue;
            }

            WriteFile((fileName == UpdaterImageName) ?
              Path.Combine(LibUcfeInfo.RootPath, file.FullName) :
              Path.Combine(updaterTempFolder, file.FullName), file);

            total++;
          }
        }
      }

      Log($"La actualización comprende {total} archivos", true);
    }

    /// <summary>
    /// Only Major and Minor of the target are used. For example, repository R and target 3.5 give
    /// R/ + UpdaterFolder + "/UcfeCliente-3.5.xml", or ".zip" when descriptor is false.
    /// </summary>
    private string BuildFileUrl(string repositoryUrl, Version targetVersion, bool descriptor)
    {
      if (!repositoryUrl.EndsWith("/")) repositoryUrl += '/';

      // Obtener la actualización
      repositoryUrl = repositoryUrl + UpdaterFolder + "/";
      string fileUrl = $"{repositoryUrl}UcfeCliente-{targetVersion.Major}." +
                       $"{targetVersion.Minor}.";
      return descriptor ? fileUrl + "xml" : fileUrl + "zip";
    }

    /// <summary>
    /// Returns normally only for 404, 401 and 403, after logging, so callers can turn those into
    /// null or false. A missing response, such as a connection failure, and any other status are
    /// rethrown.
    /// </summary>
    private void HandleWebException(WebException we)
    {
      if (we.Response == null)
        throw we;
      if (we.Response is HttpWebResponse httpResponse &&
        (httpResponse.StatusCode == HttpStatusCode.NotFound ||
        httpResponse.StatusCode == HttpStatusCode.Unauthorized ||
        httpResponse.StatusCode == HttpStatusCode.Forbidden))
      {
        Log($"ERROR: no se ha podido obtener el archivo - {we.Message}", true);
        return;
      }
      throw we;
    }

    /// <summary>
    /// Returns null when the server answers 404, 401 or 403, or when the UTF-8 text cannot be
    /// deserialized. Other web errors propagate to the caller's catch-all.
    /// </summary>
    private UpdateDescriptor GetUpdateDescriptor(string descriptorUrl)
    {
      byte[] descriptorData;
      try
      {
        WebClient w = new WebClient();
        w.Credentials = new NetworkCredential(UpdaterUser, UpdaterPassword);
        descriptorData = w.DownloadData(new Uri(descriptorUrl));
      }
      catch (WebException we)
      {
        HandleWebException(we);
        return null;
      }

      try
      {
        string xml = Encoding.UTF8.GetString(descriptorData);
        return UpdateDescriptor.Deserialize(xml);
      }
      catch (InvalidOperationException)
      {
        Log("No se ha podido interpretar la información del descriptor " +
          "de la actualización de UCFE cliente", true);
        return null;
      }
    }

    /// <summary>
    /// Returns true only when the zip was downloaded, matched the descriptor hash and was
    /// extracted. Every other outcome, including a logged exception, returns false and leaves
    /// nothing for DeployUpdate to find unless an earlier run left UpdaterTemp behind.
    /// </summary>
    public bool JustDownloadAndSave(
      Version targetVersion, Version currentVersion, bool replaceUpdater)
    {
      // Evaluar la versión actual
      if (targetVersion < new Version(currentVersion.Major, currentVersion.Minor))
      {
        Log("La versión actual de UCFE cliente es superior a la versión objetivo " +
          "de la actualización, no se realizarán cambios", true);
        return false;
      }

      try
      {
        Log("Iniciando descarga de actualización", true);

        string updateDescriptorUrl = BuildFileUrl(UrlUpdater, targetVersion, true);

        Log("Intentando obtener el descriptor de actualización", true);

        UpdateDescriptor descriptor = GetUpdateDescriptor(updateDescriptorUrl);
        if (descriptor == null)
          return false;
        if (!Version.TryParse(descriptor.Version, out var updaterVersion))
        {
          Log("ERROR: no se ha podido interpretar la versión de la actualización, " +
            $"valor recibido: {descriptor.Version}", true);
          return false;
        }

        // The descriptor must describe the requested line. Target 2.4 accepts a descriptor version
        // of 2.4.7, because new Version(2,4) equals 2.4.
        if (targetVersion != new Version(updaterVersion.Major, updaterVersion.Minor))
        {
          Log("ERROR: la versión declarada en el descriptor de actualización no " +
            $"corresponde con la versión que estamos intentando obtener, " +
            $"valor recibido: {updaterVersion}", true);
          return false;
        }

        // Ver si hay alguna actualización más reciente
        if (updaterVersion <= currentVersion)
        {
          Log("UCFE cliente se encuentra actualizado, versión en el repositorio de " +
            $"actualizaciones: {descriptor.Version}, versión actual de UCFE cliente: " +
            $"{currentVersion}, no se realizarán cambios", true);
          return false;
        }

        // Revisar la versión necesaria de Net Framework
        if (!string.IsNullOrEmpty(descriptor.NetVersionRequired))
        {
          var netVersion = ObtenerVersionFramework();
          if (netVersion == null)
            return false;
          // The two values are compared as plain strings, not as versions. For example, a required
          // "4.7.2" against an installed "4.8" compares lower and proceeds, while a required "4.8"
          // against "4.6.2" compares higher and aborts.
          if (string.Compare(descriptor.NetVersionRequired.Trim(), netVersion) > 0)
          {
            Log($"ERROR: La versión de .Net Framework necesaria para esta actualización: " +
              $"{descriptor.NetVersionRequired}, es menor a la que se encuentra instalada en " +
              $"el sistema: {netVersion}. Se aborta la actualización.", true);
            return false;
          }
        }

        // Obtener la actualización
        string getUpdateUrl = BuildFileUrl(UrlUpdater, targetVersion, false);

        Log($"Obteniendo la actualización: Versión declarada en el descriptor de la " +
            $"actualización: {updaterVersion}", true);

        byte[] downloadedData;
        try
        {
          WebClient w = new WebClient();
          w.Credentials = new NetworkCredential(UpdaterUser, UpdaterPassword);
          downloadedData = w.DownloadData(new Uri(getUpdateUrl));
        }
        catch (WebException we)
        {
          HandleWebException(we);
          return false;
        }


        Log("El archivo ha sido descargado exitosamente", true);

        // Validar el hash de la actualización
        if (!ValidateHash(downloadedData, descriptor))
          return false;

        // Descomprimir la actualización
        Unzip(downloadedData, replaceUpdater);
      }
      catch (Exception ex)
      {
        Log(
            CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex),
          true);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the Release value through the 32-bit registry view. Returns null, after logging, when
    /// the key or value is absent or when reading or casting it throws.
    /// </summary>
    private string ObtenerVersionFramework()
    {
      try
      {
        using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
          .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
        {
          if (ndpKey != null && ndpKey.GetValue("Release") != null)
          {
            return CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
          }
          else
          {
            Log("ERROR: No se ha encontrado instalado .NET Framework 4.5 o superior. Se aborta la actualización.", true);
            return null;
          }
        }
      }
      catch (Exception)
      {
        Log($"ERROR: No se ha podido detectar la versión de .NET Framework. Se aborta la actualización.", true);
        return null;
      }
    }

    /// <summary>
    /// Thresholds are tested from highest to lowest, and the first one met wins. For example,
    /// 461814 is below 528040 but at least 461808, so it returns "4.7.2".
    /// </summary>
    private static string CheckFor45PlusVersion(int releaseKey)
    {
      if (releaseKey >= 528040)
        return "4.8";
      if (releaseKey >= 461808)
        return "4.7.2";
      if (releaseKey >= 461308)
        return "4.7.1";
      if (releaseKey >= 460798)
        return "4.7";
      if (releaseKey >= 394802)
        return "4.6.2";
      if (releaseKey >= 394254)
        return "4.6.1";
      if (releaseKey >= 393295)
        return "4.6";
      if (releaseKey >= 379893)
        return "4.5.2";
      if (releaseKey >= 378675)
        return "4.5.1";
      if (releaseKey >= 378389)
        return "4.5";
      // This would indicate a .NET version before 4.5, which can't be installed using this version
      return "No 4.5 or later version detected";
    }

    /// <summary>
    /// The name is given without an extension, and every running instance is killed. The method
    /// does not wait for the processes to exit. It returns true when none were running and false
    /// when an exception was logged.
    /// </summary>
    private bool KillProcess(string processName)
    {
      Log($"Forzando la detención del proceso {processName}", true);

      try
      {
        Process[] process = Process.GetProcessesByName(processName);
        if (process.Length == 0)
          Log("No se encontraron instancias en ejecución", true);
        else
        {
          foreach (Process pr in process)
            pr.Kill();
        }
      }
      catch (Exception ex)
      {
        Log(CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex), true);
        return false;
      }
      return true;
    }

    /// <summary>
    /// When no instance name is configured, or the service cannot stop, is not found, or does not
    /// stop within 60 seconds, its processes are killed by image name instead. Returns false only
    /// after an unexpected exception or a failed kill, and DeployUpdate then aborts before copying
    /// any file.
    /// </summary>
    private bool StopServices()
    {
      bool tryKillProcess = false;

      if (string.IsNullOrEmpty(LibUcfeInfo.Settings.ServiceInstanceName))
        tryKillProcess = true;
      else
      {

        // Ahora detener el servicio, si lo hubiere
        try
        {
          Log("Deteniendo los servicios de Ucfe Cliente", true);

          ServiceController appService = new ServiceController(LibUcfeInfo.Settings.ServiceInstanceName);
          if (appService.CanStop)
          {
            appService.Stop();
            appService.WaitForStatus(ServiceControllerStatus.Stopped,
              TimeSpan.FromSeconds(60));
          }
          else
            tryKillProcess = true;
        }
        catch (InvalidOperationException)
        {
          Log($"El servicio {LibUcfeInfo.Settings.ServiceInstanceName} " +
            $"no se ha encontrado", true);
          tryKillProcess = true;
        }
        catch (System.ServiceProcess.TimeoutException)
        {
          tryKillProcess = true;
        }
        catch (Exception ex)
        {
          Log(CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex), true);
          return false;
        }
      }
      if (tryKillProcess)
      {
        if (!KillProcess(LibUcfeServiceImageName))
          return false;
      }
      else
        Log("Los servicios de Ucfe Cliente se han detenido", true);

      // Ahora detener el servicio, si lo hubiere
      if (LibUcfeInfo.Settings.EnablePrinting)
      {
        // Reset so that the main service's fallback does not force the printing processes to be
        // killed as well.
        tryKillProcess = false;
        Log("Deteniendo los servicios de impresión", true);

        // There are two printing services, RenlaNor-1 and -2. A failure on either one
        // kills every process named RenlaNor.
        for (int serviceType = 1; serviceType <= 2; serviceType++)
        {
          try
          {
            ServiceController appService = new ServiceController(PrintingServiceName + "-" + serviceType);
            if (appService.CanStop)
            {
              appService.Stop();
              appService.WaitForStatus(ServiceControllerStatus.Stopped,
                TimeSpan.FromSeconds(60));
            }
            else
              tryKillProcess = true;
          }
          catch (InvalidOperationException)
          {
            Log($"El servicio {PrintingServiceName}-{serviceType} no se ha encontrado", true);
            tryKillProcess = true;
          }
          catch (System.ServiceProcess.TimeoutException)
          {
            tryKillProcess = true;
          }
          catch (Exception ex)
          {
            Log(CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex), true);
            return false;
          }
        }

        if (tryKillProcess)
        {
          if (!KillProcess(PrintingServiceName))
            return false;
        }
        else
          Log("Los servicios de impresión se han detenido", true);
      }

      return true;
    }

    /// <summary>
    /// Starts the main service, then both printing services, each waiting up to 60 seconds. If the
    /// main service is already running, the early return also skips the printing services.
    /// InvalidOperationException is swallowed and other exceptions are logged, so the caller never
    /// sees a failure here.
    /// </summary>
    private void StartServices()
    {
      try
      {
        ServiceController appService;
        if (!string.IsNullOrEmpty(LibUcfeInfo.Settings.ServiceInstanceName))
        {
          appService = new ServiceController(LibUcfeInfo.Settings.ServiceInstanceName);
          if (appService.Status == ServiceControllerStatus.Running)
            return;

          Log("Iniciando los servicios de Ucfe Cliente", true);

          appService.Start();
          appService.WaitForStatus(ServiceControllerStatus.Running,
            TimeSpan.FromSeconds(60));

          Log("Los servicios de Ucfe Cliente han sido iniciados", true);
        }

        if (LibUcfeInfo.Settings.EnablePrinting)
        {
          Log("Iniciando los servicios de impresión", true);

          for (int serviceType = 1; serviceType <= 2; serviceType++)
          {
            appService = new ServiceController(PrintingServiceName + "-" + serviceType);
            if (appService.Status == ServiceControllerStatus.Running)
              continue;

            appService.Start();
            appService.WaitForStatus(ServiceControllerStatus.Running,
              TimeSpan.FromSeconds(60));
          }

          Log("Los servicios de impresión han sido iniciados", true);
        }
      }
      catch (InvalidOperationException)
      {
        // No se pudo iniciar el servicio, pero esto no hay 
        // que chequearlo aqui
      }
      catch (Exception ex)
      {
        Log(CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex), true);
      }
    }

    /// <summary>
    /// The order matters: the backup is taken while files are still unlocked, services are stopped
    /// before files are overwritten, and the copied LibUcfeService.exe runs the database step
    /// afterwards. A failure in backup or StopServices returns without calling StartServices. The
    /// restore branch copies files back but does not undo a database step that had already run.
    /// </summary>
    public void DeployUpdate(Version currentVersion)
    {
      Log("Desplegando la actualización", true);

      Process process = null;
      bool restaurarBackup = false;
      try
      {
        // Opens a console window that shows the message and waits on SET /P. Every exit path
        // closes it through Kill.
        process = Bash("echo Actualizando UCFE cliente, no apague el equipo... && SET /P variable=");

        // Detener el servicio
        // Actualizar los archivos
        // Ejecutar la actualización de la base de datos
        // Reiniciar el servicio

        // Confirmar si se ha debido descomprimir los archivos, en este
        // caso no hay que hacer nada.
        string updaterTempFolder = GetUpdaterTempFolder();
        // The folder exists only after a successful JustDownloadAndSave or one left over from an
        // earlier run.
        if (!Directory.Exists(updaterTempFolder))
        {
          Log($"ERROR: no se ha encontrado la carpeta con la actualización {updaterTempFolder}", true);
          Kill(process);
          return;
        }

        // Respaldar los archivos actuales
        string backupFolder = BackupFiles(currentVersion);

        Log("Se creó el respaldo", true);

        if (!StopServices())
        {
          Kill(process);
          return;
        }

        try
        {
          Log("Actualizando los archivos", true);

          // Actualizar los archivos
          CopyFolder(updaterTempFolder, LibUcfeInfo.RootPath, UpdateIgnoreFolderDelegate, UpdateIgnoreFileDelegate);

          Log("Los archivos se han actualizado", true);

          //Agregar a la configuracion externa la libreria de telerik, si es necesario
          PatchPrintingTelerikConfig();

          // Ahora actualizar la base de datos
          Log("Actualizando la base de datos", true);
          int retCode = 0;
          // Launched by a relative name, so the process's current directory must be the one
          // holding the freshly copied executable. A non-zero exit code throws into the restore
          // branch below.
          using (Process proc = Process.Start("LibUcfeService.exe", "/u"))
          {
            proc.WaitForExit();
            retCode = proc.ExitCode;
          }

          if (retCode == 0)
            Log("La base de datos se ha actualizado correctamente", true);
          else
            throw new Exception($"Ocurrió un error al actualizar la base de datos");
        }
        catch (Exception ex)
        {
          Log(CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex), true);

          Log("Restaurando respaldo de archivos", true);

          // Restaurar el respaldo
          CopyFolder(backupFolder, LibUcfeInfo.RootPath, UpdateIgnoreFolderDelegate, UpdateIgnoreFileDelegate);

          Log("Los archivos de respaldo han sido restaurados", true);

          restaurarBackup = true;
        }

        // Services are restarted whether the update succeeded or the backup was restored.
        StartServices();

        Log($"Eliminando carpeta temporal de actualización {updaterTempFolder}", true);

        // Ahora eliminar la carpeta temporal
        Directory.Delete(updaterTempFolder, true);
      }
      catch (Exception ex)
      {
        Log(CreateExceptionMsg($"ERROR: se ha capturado una excepción de ejecución de tipo {ex.GetType()}", ex), true);
        Kill(process);
        return;
      }

      Kill(process);

      Log(!restaurarBackup ?
        "La actualización ha sido desplegada exitosamente" :
        "La actualización no ha podido ser desplegada", true);
    }

    /// <summary>
    /// Quotes are escaped and the command runs through cmd /C in its own shell window. A start
    /// failure is only logged, and the unstarted Process is still returned; calling Kill on it
    /// later throws, and Kill swallows that.
    /// </summary>
    private static Process Bash(string cmd)
    {
      var escapedCmd = cmd.Replace("\"", "\\\"");

      Process proc = new Process();
      try
      {
        proc.StartInfo = new ProcessStartInfo
        {
          FileName = "C:\\Windows\\System32\\cmd.exe",
          Arguments = $"/C \"{escapedCmd}\"",
          UseShellExecute = true,
        };
        proc.Start();
      }
      catch (Exception e)
      {
        Log(e.Message, true);
      }
      return proc;
    }

    /// <summary>
    /// Swallows every error, including a process that has already exited or was never started.
    /// </summary>
    private static void Kill(Process process)
    {
      try
      {
        process.Kill();
      }
      catch { }
    }

    /// <summary>
    /// Runs only when printing is enabled and the entry assembly, the running updater, is at least
    /// 2.20.1. Repeated runs add nothing new, because each element is added only if absent, and the
    /// file is saved only when something changed. Every exception is logged and swallowed, so a
    /// config problem never triggers the backup restore in DeployUpdate.
    /// </summary>
    private static void PatchPrintingTelerikConfig()
    {
      try
      {
        Version currentVersion = Assembly.GetEntryAssembly().GetName().Version;
        Version controlVersion = new Version("2.20.1");
        // The path is relative to the process's current directory, not to RootPath.
        string telerikConfigFile = Path.Combine(Environment.CurrentDirectory, "PrintingService", "RenlaNor.exe.config");
        if (LibUcfeInfo.Settings.EnablePrinting && currentVersion >= controlVersion)
        {
          if (!File.Exists(telerikConfigFile))
          {
            Log("Error: No se encontró el archivo de configuración del printing en " + telerikConfigFile, true);
            return;
          }

          string content = File.ReadAllText(telerikConfigFile);
          XDocument doc = XDocument.Parse(content);
          XElement root = doc.Root;
          bool hayCambios = false;

          // Verificar si ya existe 
          XElement section = root.Element("configSections");
          if (section == null)
          {
            // Si no existe el elemento configSections se debe crear y agregar al inicio
            section = new XElement("configSections");
            // .NET configuration requires configSections to be the first child of the root
            // element, hence AddFirst rather than Add.
            root.AddFirst(section);
            hayCambios = true;
          }
          // Casting a missing attribute to string yields null, so sections without a name
          // attribute simply do not match.
          if (!section.Elements("section").Any(x => (string)x.Attribute("name") == "Telerik.Reporting"))
          {
            section.Add(new XElement("section",
              new XAttribute("name", "Telerik.Reporting"),
              new XAttribute("type", "Telerik.Reporting.Configuration.ReportingConfigurationSection, Telerik.Reporting"),
              new XAttribute("allowLocation", "true"),
              new XAttribute("allowDefinition", "Everywhere")));
            hayCambios = true;
          }

          if (root.Element("Telerik.Reporting") == null)
          {
            var telerikElement = new XElement("Telerik.Reporting",
              new XElement("assemblyReferences",
                new XElement("add",
                  new XAttribute("name", "Entity.Cfe"),
                    new XAttribute("version", "1.0.0.0"),
                    new XAttribute("culture", "neutral"),
                    new XAttribute("publicKeyToken", "6755de49e1b1c9f2")
                  )
                )
              );

            // Agregar el elemento antes de "appSettings", o al final si no existe
            var appSettingsElement = root.Element("appSettings");
            if (appSettingsElement != null)
              appSettingsElement.AddBeforeSelf(telerikElement);
            else
              root.Add(telerikElement);
            hayCambios = true;
          }
          if (hayCambios)
          {
            // Saving rewrites the whole file from the parsed document.
            doc.Save(telerikConfigFile);
            Log("Configuración externa actualizada correctamente.", true);
          }
          else
          {
            Log("No se realizaron cambios en la configuración del printing.", true);
          }
        }
      }
      catch (Exception ex)
      {
        Log("Ocurrió un error al agregar telerik al archivo settings del printing. " + ex.Message, true);
      }
    }
  }
}
