/*
 * Distinguishes three kinds of input event: a mouse click, a key release and a double click.
 */
namespace SolvoTro;

public enum ProcessItemEventType {
  MouseClick,
  KeyUp,
  DoubleClick
}
