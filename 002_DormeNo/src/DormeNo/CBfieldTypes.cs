/*
 * Field kinds numbered 0 to 13, with INVALID as -1 outside that range.
 */
namespace DormeNo
{
  public enum CBfieldTypes
  {
    INVALID = -1, LABEL = 0, TEXT = 1, DATE = 2, DATETIME = 3,
    RADIO = 4, CHECKBOX = 5, DROPDOWN = 6, LOOKUP = 7, MEMO = 8,
    LINK = 9, ACTION = 10, FILE = 11, URL = 12, NUMBER = 13
  }
}
