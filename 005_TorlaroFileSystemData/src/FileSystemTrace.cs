namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class FileSystemTrace
    {
        public long Id { get; set; } // Id (Primary key)
        public string TraceKey { get; set; } // TraceKey (length: 128)
        public System.DateTime RequestTime { get; set; } // RequestTime
        public string Url { get; set; } // Url (length: 512)
        public string RequestMethod { get; set; } // RequestMethod (length: 16)
        public string UserAgent { get; set; } // UserAgent (length: 256)
        public System.Nullable<long> RequestContentLength { get; set; } // RequestContentLength
        public string RequestDepth { get; set; } // RequestDepth (length: 16)
        public string RequestDestination { get; set; } // RequestDestination (length: 128)
        public string RequestHeaders { get; set; }
        public string RequestBody { get; set; }
        public System.Nullable<int> ResultCode { get; set; } // ResultCode
        public string ResultCodeName { get; set; } // ResultCodeName (length: 64)
        public System.Nullable<long> ResponseContentLength { get; set; } // ResponseContentLength
        public string ResponseHeaders { get; set; }
        public string ResponseBody { get; set; }
        public System.Nullable<System.DateTime> ResponseTime { get; set; } // ResponseTime
        public System.Nullable<System.Guid> UserId { get; set; } // UserId
    }
}
