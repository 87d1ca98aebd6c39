/*
 * Holds swatch drawing options. Width and Height default to 16 and BorderColor to "#000" through
 * their backing fields, while Color starts null.
 */
namespace Models
{
	public class ColorOptions
	{
		public string Color { get; set; }
		public int Width { get { return _width; } set { _width = value; } }
		public int Height { get { return _height; } set { _height = value; } }
		public bool Border { get; set; }
		public string BorderColor { get { return _borderColor; } set { _borderColor = value; } }

		int _width = 16;
		int _height = 16;
		string _borderColor = "#000";
	}
}
