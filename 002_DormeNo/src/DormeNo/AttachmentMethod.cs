/*
 * Attachment modes; Automatic is zero, the default, others numbered 1 to 3.
 */
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace DormeNo
{
  [ComVisible(false)]
  public enum AttachmentMethod
  {
    Automatic = 0,
    Manual,
    ManualForceRelationship,
    ManualPlusLinked
  }
}
