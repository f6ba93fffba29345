/*
 * Runs a timer that checks on its first tick and then hourly whether the time falls in a
 * configured daily window, and if the configured target version passes UpdateChecker, launches the
 * updater executable. Each tick disables the timer, and its finally block re-arms it. A dated file
 * in the data directory is a per-day lock: IsExeLocked tests for it and LockExe writes it before
 * launch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;
using Trx.Logging;

namespace CfeInbox
{
  internal class CfeStore
  {
    private const double m_Timeout = 3600000.0;
    private System.Timers.Timer m_Timer;
    /// <summary>
    /// Set once by Start and never cleared, so Start does anything only once per instance, even
    /// after Stop.
    /// </summary>
    private bool m_OnStartCalled;
    private ILogger m_Logger;
    
    private const string ExeFileName = "LibUcfeServiceUpdater.exe";

    public CfeStore(ILogger logger)
    {
      this.m_Logger = logger;
    }

    public void Start()
    {
      if (this.m_OnStartCalled)
        return;
      this.m_OnStartCalled = true;
      // A new Timer keeps its default 100 ms interval, which OnTimerElapsed uses to recognise the
      // first tick.
      this.m_Timer = new System.Timers.Timer();
      this.m_Timer.Elapsed += new ElapsedEventHandler(this.OnTimerElapsed);
      this.m_Timer.Start();
    }

    public void Stop()
    {
      if (!this.m_OnStartCalled)
        return;
      this.m_Timer.Enabled = false;
      this.m_Timer.Stop();
      this.m_Timer = null;
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
      try
      {
        this.m_Timer.Enabled = false;
        DateTime now = DateTime.Now;
        string updateFrom = !string.IsNullOrEmpty(AppConfig.Settings.UpdateTimeFrom) ? AppConfig.Settings.UpdateTimeFrom : "0130";
        string updateTo = string.IsNullOrEmpty(AppConfig.Settings.UpdateTimeTo) ? "0135" : AppConfig.Settings.UpdateTimeTo;
        int fromHour = int.Parse(updateFrom.Substring(0, 2));
        int fromMinute = int.Parse(updateFrom.Substring(2, 2));
        int toHour = int.Parse(updateTo.Substring(0, 2));
        int toMinute = int.Parse(updateTo.Substring(2, 2));
        DateTime windowStart = new DateTime(now.Year, now.Month, now.Day, fromHour, fromMinute, 0);
        DateTime windowEnd = new DateTime(now.Year, now.Month, now.Day, toHour, toMinute, 0);
        // A start hour later than the end hour means the window crosses midnight: for "2330" to
        // "0030", the start moves to yesterday 23:30.
        if (fromHour > toHour)
          windowStart = windowStart.AddDays(-1.0);
        // The first tick always checks. A later tick checks when now is past the start and one
        // interval earlier was not after the end: with 01:30–01:35, a tick at 02:20 passes (01:20
        // ≤ 01:35) but one at 02:40 does not.
        if (this.m_Timer.Interval == 100.0 || now >= windowStart && now.AddMilliseconds(-this.m_Timer.Interval) <= windowEnd)
        {
          this.m_Logger.Info("Verificando actualizaciones de la aplicación");
          if (!string.IsNullOrEmpty(AppConfig.Settings.VersionActualizar))
          {
            this.m_Logger.Info("Se encontró la versión a actualizar");
            UpdateChecker updateChecker = new UpdateChecker();
            Version currentVersion = typeof(Bootstrap).Assembly.GetName().Version;
            // Only the first two dot-separated parts are used, so "3.2.1" becomes 3.2. Fewer than
            // two numeric parts throws, and the outer catch logs it.
            Version targetVersion = new Version(int.Parse(AppConfig.Settings.VersionActualizar.Split(new char[1]
            {
              '.'
            })[0]), int.Parse(AppConfig.Settings.VersionActualizar.Split(new char[1]
            {
              '.'
            })[1]));

            if (!this.IsExeLocked())
            {
              if (updateChecker.VerifyVersion(targetVersion, currentVersion, true))
              {
                try
                {
                  this.m_Logger.Info("Generando archivo de bloqueo");
                  if (!this.IsExeLocked())
                  {
                    this.m_Logger.Info("Ejecutando actualización");

                    this.LockExe();

                    Process.Start(ExeFileName, string.Empty);
                  }
                }
                catch (Exception ex)
                {
                  // A failed launch still marks the day locked, so there is no retry until the
                  // next date's file name.
                  if (!this.IsExeLocked())
                  {
                    this.LockExe();
                  }
                  throw ex;
                }
              }
              else
                this.m_Logger.Info("La verificación de versión falló");
            }
          }
          this.m_Logger.Info("Fin de verificación de actualizaciones de TrxCFEI");
        }
      }
      catch (Exception ex)
      {
        this.m_Logger.Error(string.Format("Error en iteración, Error: {0}", ex.Message), ex);
      }
      finally
      {
        this.m_Timer.Interval = m_Timeout;
        this.m_Timer.Enabled = true;
      }
    }
    /// <summary>
    /// Appends an unpadded "Date:Y-M-DTh:m:s.ms" line ending in LOCKED to today's file. A write
    /// failure only reaches the console and leaves the day unlocked.
    /// </summary>
    private void LockExe()
    {
      try
      {
        string path = Path.Combine(AppConfig.DataDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".update");
        DateTime now = DateTime.Now;
        File.AppendAllText(path, string.Format("Date:{0}-{1}-{2}", now.Year, now.Month, now.Day) + string.Format("T{0}:{1}:{2}.{3}{4}{5}", now.Hour, now.Minute, now.Second, now.Millisecond, "LOCKED", Environment.NewLine));
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.ToString());
      }
    }
    /// <summary>
    /// Reports a lock only when today's file exists. Any error counts as not locked.
    /// </summary>
    private bool IsExeLocked()
    {
      try
      {
        string path = Path.Combine(AppConfig.DataDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".update");
        if (File.Exists(path))
          return true;
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.ToString());
      }
      return false;

    }
  }
}
