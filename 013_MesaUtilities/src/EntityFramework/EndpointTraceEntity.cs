/*
 * Maps a row of the EndpointTrace table and stores the request parameters as XML text. Entity
 * Framework reads and writes the RequestParametersXml string under the RequestParameters column.
 * That property converts to and from the unmapped RequestParameters object with a
 * DataContractSerializer on every access: the getter serializes the current object, and the setter
 * parses the stored text and replaces the object. Both directions build the serializer with the
 * same arguments, so text written by one can be read by the other.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Torlaro;
using MesaUtilities.Serialization;

namespace MesaUtilities.EntityFramework
{
    [Table("EndpointTrace")]
    public class EndpointTraceEntity
    {
        public EndpointTraceEntity()
        {
        }

        public long id { get; set; }
        public string TraceKey { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public Guid? UserId { get; set; }
        public string RequestType { get; set; }
        public string RequestMethod { get; set; }

        [Column("RequestParameters")]
        public string RequestParametersXml
        {
            get
            {
                if (RequestParameters == null)
                {
                    return null;
                }

                try
                {
                    // The arguments are the root type, no known types, an object-count limit of
                    // Int32.MaxValue, extension data kept, object references not preserved, no
                    // surrogate, and the resolver passed last.
                    var serializer = new DataContractSerializer(
                        typeof(RequestParameters),
                        null,
                        Int32.MaxValue, // maximum object count
                        false,
                        false,
                        null,
                        new RequestParametersResolver()
                    );

                    using (var ms = new MemoryStream())
                    {
                        using (var reader = new StreamReader(ms))
                        {
                            serializer.WriteObject(ms, RequestParameters);
                            // Rewinds the stream so the reader starts at the first serialized
                            // byte; without it ReadToEnd would return an empty string.
                            ms.Position = 0;
                            return reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Reached only when serialization threw, so any error surfaces as a null column
                // value.
                return null;
            }

            set
            {
                try
                {
                    var serializer = new DataContractSerializer(
                        typeof(RequestParameters),
                        null,
                        Int32.MaxValue, // maximum object count
                        false,
                        false,
                        null,
                        new RequestParametersResolver()
                    );

                    using (var ms = new MemoryStream())
                    {
                        var bytes = Encoding.UTF8.GetBytes(value);
                        ms.Write(bytes, 0, bytes.Length);
                        ms.Position = 0;
                        var t = serializer.ReadObject(ms);
                        // A deserialized root of another type becomes an empty RequestParameters
                        // rather than null.
                        RequestParameters = t as RequestParameters ?? new RequestParameters();
                    }
                }
                catch (Exception)
                {
                    // Any failure leaves RequestParameters null, unlike the new instance the
                    // property starts with. This includes a null value, because GetBytes throws on
                    // null.
                    RequestParameters = null;
                }
            }
        }

        [NotMapped]
        public RequestParameters RequestParameters { get; set; } = new RequestParameters();
    }
}
