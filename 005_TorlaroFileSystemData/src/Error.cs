namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class Error
    {
        public int Id { get; set; } // Id (Primary key)
        public System.DateTime Date { get; set; } // Date
        public System.Nullable<System.Guid> Userid { get; set; } // UserId
        public string Procedurename { get; set; } // ProcedureName (length: 126)
        public System.Nullable<int> Linenumber { get; set; } // LineNumber
        public string Message { get; set; } // Message (length: 4000)
    }
}
