/*
 * Plain record of an opened project's name, database location and order.
 */
namespace Designer.Services
{
    public class ProjectsOpened
    {
        public int Order { get; set; }
        public string ProjectName { get; set; }
        public string DatabaseLocation { get; set; }
    }
}
