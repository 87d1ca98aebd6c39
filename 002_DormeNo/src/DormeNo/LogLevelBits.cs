/*
 * Combinable flag bits; NoLogging is zero, meaning no bit is set.
 */
using System;
using System.Xml.Serialization;

namespace DormeNo
{
  [Flags]
  public enum LogLevelBits : uint
  {
    NoLogging = 0x0,
    ShowErrors = 0x01,
    LogToFile = 0x02,
    LogForDebug = 0x04
  }  
}
