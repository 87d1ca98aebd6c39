namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class MesaSysSetting
    {
        public string Desc { get; set; } // DESC (Primary key) (length: 50)
        public string Val { get; set; } // VAL (length: 50)
        public string Parm1 { get; set; } // PARM1 (length: 50)
        public string Parm2 { get; set; } // PARM2 (length: 50)
        public string Uigroup { get; set; } // UIGROUP (length: 50)
        public string Uisubgroup { get; set; } // UISUBGROUP (length: 50)
        public string Datatype { get; set; } // DATATYPE (length: 25)
        public string Parentmodifier { get; set; } // ParentModifier (length: 255)
        public System.Nullable<int> Objidentifier { get; set; } // ObjIdentifier
        public string Label { get; set; } // Label (length: 255)
        public string Tooltip { get; set; } // Tooltip (length: 1024)
        public int Id { get; set; } // ID
        public System.Nullable<int> Orderingroup { get; set; } // orderingroup
        public System.Nullable<bool> Torlaroonly { get; set; } // torlaroonly
    }
}
