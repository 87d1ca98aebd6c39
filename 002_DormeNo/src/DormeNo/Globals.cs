namespace DormeNo
{
  using System;
  using Microsoft.Office.Tools.Outlook;
  using Office = Microsoft.Office.Core;

  [System.Diagnostics.DebuggerNonUserCode]
  [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
  internal sealed partial class Globals
  {
    
    private Globals()
    {
    }
    
    internal static ThisAddIn ThisAddIn
    {
      get
      {
        return _ThisAddIn;
      }
      set
      {
        if ((_ThisAddIn == null))
        {
          _ThisAddIn = value;
        }
        else
        {
          throw new System.NotSupportedException();
        }
      }
    }
    
    private static Microsoft.Office.Tools.Outlook.Factory _factory;
    
    /// <summary>
    ///   Provides a Factory instance for Custom Task Panes, Outlook Forms and Outlook Items
    /// </summary>
    /// <remarks>This property is readonly and set by the internal runtime.</remarks>
    internal static Microsoft.Office.Tools.Outlook.Factory Factory
    {
      get
      {
        return _factory;
      }
      set
      {
        if ((_factory == null))
        {
          _factory = value;
        }
        else
        {
          throw new System.NotSupportedException();
        }
      }
    }
    
    internal static ThisRibbonCollection Ribbons
    {
      get
      {
        if ((_ThisRibbonCollection == null))
        {
          _ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
        }
        return _ThisRibbonCollection;
      }
    }
    
    internal static ThisFormRegionCollection FormRegions
    {
      get
      {
        if ((_ThisFormRegionCollection == null))
        {
          _ThisFormRegionCollection = new ThisFormRegionCollection(ThisAddIn.GetFormRegions());
        }
        return _ThisFormRegionCollection;
      }
    }
  }
}
