/*
 * Names one home page list by its numeric id.
 */
namespace Models{
    public class HomePageListModel {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
