/*
 * Describes a chart layout as a titled grid: rows of cells, each cell naming a chart by id, type
 * and title.
 */
namespace Models{
    public class chartLayoutModel {
        public int LayoutID { get; set; }
        public string LayoutTitle { get; set; }
        public chartLayoutRow[] LayoutRows { get; set; }
    }

    public class chartLayoutRow {
        public chartLayoutCell[] LayoutCells { get; set; }
    }

    public class chartLayoutCell {
        public string chartID { get; set; }
        public string chartType { get; set; }
        public string chartTitle { get; set; }
    }
}
