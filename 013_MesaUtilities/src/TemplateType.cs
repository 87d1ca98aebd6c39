/*
 * Template format: None is -1, HTML is 0 and the default, WordDocument is 1.
 */
namespace MesaUtilities
{
    public enum TemplateType
    {
        None = -1,
        HTML = 0,
        WordDocument = 1
    }
}
