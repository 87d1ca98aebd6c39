/*
 * Measures elapsed time with the Windows high-resolution performance counter and logs
 * comma-separated lines to the Performance logging category. All state is static and shared: Start
 * and Stop fill a single start reading and a single stop reading, and Duration turns them into
 * milliseconds. The Write methods prefix each line with a timestamp. Every call does nothing
 * unless the LogPerformance app setting parsed as true in the static constructor.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Mesa;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace MesaUtilities
{
  public static class CBTimer
  {
    private static long startTime = 0;
    private static long stopTime = 0;
    private static long freq;

    private static char quote = (char)34;
    /// <summary>
    /// Active is public and writable, so code can switch timing on or off after the setting has
    /// been read.
    /// </summary>
    public static bool Active = true;
    
    [DllImport("Kernel32.dll")]
    private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

    [DllImport("Kernel32.dll")]
    private static extern bool QueryPerformanceFrequency(out long lpFrequency);

    public static double Duration
    {
      get 
      {
        // Ticks divided by ticks per second, times 1000, gives milliseconds. For example, a 25,000
        // tick gap at 10,000,000 ticks per second is 2.5 ms.
        double duration = (double) (stopTime - startTime) / (double) freq;
        return duration * 1000;
      }
    }

    static CBTimer()
		{       
			string activeString = String.Empty;
			MesaUtilsBase.GetSafeAppSetting("LogPerformance", ref activeString);
			Active = MesaUtilsBase.ParseBoolean(activeString, false);

      // A failure here reaches the first caller as a TypeInitializationException, and the class
      // then stays unusable for the rest of the process.
      if (!QueryPerformanceFrequency(out freq))
      {
        throw new Win32Exception();
      }           
		}

    public static void Start()
    {
      if (Active)
      {
        // Sleep(0) gives up the rest of the current time slice before the start reading is taken.
        Thread.Sleep(0);
        QueryPerformanceCounter(out startTime);
      }
    }

    public static void Stop()
    {
      if (Active)
      {
        QueryPerformanceCounter(out stopTime);
      }
    }

    public static void StopAndWriteAndStart(params string[] customFields)
    {    
      Stop();
      WriteResults(customFields); 
      // Restarting after the write keeps the logging time out of the next interval.
      Start();
    }

    public static void StopAndWrite(params string[] customFields)
    {    
      Stop();
      WriteResults(customFields); 
    }    

    public static void WriteResults(params string[] customFields)
    {
      if (Active)
      {
        string customFieldsString = string.Empty;

        if (customFields != null && customFields.Length > 0)
        {
          System.Text.StringBuilder customFieldBuilder = new System.Text.StringBuilder();

          string field = string.Empty;
          for (int index = 0; index < customFields.Length; index++)
          {
            field = customFields[index];
            if (field == null) field = string.Empty;

            // Each field is written as a leading comma followed by a double-quoted value.
            customFieldBuilder.AppendFormat(",{0}{1}{0}", quote, field);
          }

          customFieldsString = customFieldBuilder.ToString();
        }

        //Instead of using a file at this time.
        string message = string.Format("{0}{1}{0},{2}{3}", quote, GetTimeStamp(), Duration, customFieldsString);
        Logger.Write(message, "Performance");
      }
    }

    public static void WriteComment(params string[] customFields)
    {
      if (Active)
      {
        string customFieldsString = string.Empty;

        if (customFields != null && customFields.Length > 0)
        {
          System.Text.StringBuilder customFieldBuilder = new System.Text.StringBuilder();

          string field = string.Empty;
          for (int index = 0; index < customFields.Length; index++)
          {
            field = customFields[index];
            if (field == null) field = string.Empty;

            customFieldBuilder.AppendFormat(",{0}{1}{0}", quote, field);
          }

          customFieldsString = customFieldBuilder.ToString();
        }

        //Instead of using a file at this time.
        string message = string.Format("{0}{1}{0},{2}{3}", quote, GetTimeStamp(), string.Empty, customFieldsString);
        Logger.Write(message, "Performance");
      }
    }


    private static double GetTimeStamp()
    {
      double  elapsedSec;
      long    tickNum;
      
      QueryPerformanceCounter(out tickNum);
      
      // Converts the raw counter value to milliseconds, so timestamps are only meaningful compared
      // with each other on the same machine.
      elapsedSec = tickNum / (double) freq;

      return elapsedSec * 1000;

    }
  }
}
