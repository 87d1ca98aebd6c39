namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class FileSystemWordSession
    {
        public System.Guid Sessionid { get; set; } // SessionId (Primary key)
        public System.DateTime Modifieddate { get; set; } // ModifiedDate
        public long Itemid { get; set; } // ItemId
    }
}
