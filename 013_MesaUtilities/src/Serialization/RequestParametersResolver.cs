using System.Runtime.Serialization;
using System.Xml;

namespace MesaUtilities.Serialization
{
    /// <summary>
    /// Description: Allows deserialization of object[] type arrays for PH serialization.
    /// Updated: Added new DCResolver to handle object[] type in request/response handling.
    /// Description: The CB client model does not support object[] structures; this resolver intercepts this.
    /// Added: TryResolveType override to alter the serializer to use `CB_Array_Of_Objects` typename
    /// Added: ResolveName override to resolve to an actual object[] instance
    /// </summary>
    public class RequestParametersResolver : DataContractResolver
    {
        /* Since this structure is for transporting parameters as an object[] and object[] no longer
         * exists in the CB Api Model, it has to work with the serializer to force out an object[]
         * instead of an actual class type. 
         */
        /// <summary>
        /// Resolve instances of serialized object[] types to <see cref="CB_Array_Of_Objects"/> to the actual type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="declaredType"></param>
        /// <param name="knownTypeResolver"></param>
        /// <param name="typeName"></param>
        /// <param name="typeNamespace"></param>
        /// <returns></returns>
        public override bool TryResolveType(System.Type type, System.Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
        {
            // Only exact object[] is mapped to the custom name. Every other type is passed on to
            // the known-type resolver.
            if (type == typeof(object[]))
            {
                // The type resolver expects a dictionary that has been pre-populated with its known types.
                // Pass an empty dictionary because there is no constraint on the names of the types.
                XmlDictionary dictionary = new XmlDictionary();
                typeName = dictionary.Add(ObjectArrayTypeName);
                typeNamespace = dictionary.Add(TorlaroTypeNamespace);
                return true;
            }
            else
            {
                // The known-type resolver is passed to itself, so the default lookup carries on
                // down the chain.
                return knownTypeResolver.TryResolveType(type, declaredType, knownTypeResolver,
                    out typeName, out typeNamespace);
            }
        }

        /// <summary>
        /// Resolve the <see cref="CB_Array_Of_Objects"/> type to an object[]
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="typeNamespace"></param>
        /// <param name="declaredType"></param>
        /// <param name="knownTypeResolver"></param>
        /// <returns></returns>
        public override System.Type ResolveName(string typeName, string typeNamespace, System.Type declaredType,
            DataContractResolver knownTypeResolver)
        {
            // The type name and the namespace must both match the values written by
            // TryResolveType. Changing either constant breaks reading of data already serialized
            // with the old values.
            if (typeName == ObjectArrayTypeName && typeNamespace == TorlaroTypeNamespace)
            {
                return typeof(object[]);
            }

            return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, knownTypeResolver);
        }

        /// <summary>
        /// These two values form the wire contract for object[], so both sides must use the same
        /// strings.
        /// </summary>
        private static string TorlaroTypeNamespace { get; } = "www.Torlaro.com";
        private static string ObjectArrayTypeName { get; } = "CB_Array_Of_Objects";
    }
}
