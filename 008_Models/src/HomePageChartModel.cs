/*
 * Names one home page chart by its numeric id.
 */
namespace Models{
    public class HomePageChartModel {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
