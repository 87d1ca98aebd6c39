using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Domain
{
    /// <summary>
    /// The types that may travel inside CBAPIRequest/CBAPIResponse parameters (declared object),
    /// for DataContractJsonSerializer: every public data contract, serializable or plain class and
    /// enum of the assemblies holding the DTOs (this one, Models, MesaUtilities), each class also
    /// as an array, plus arrays of the primitives and DataSet. Collection classes are left out: their contract
    /// names clash with the arrays of their items, and both travel as JSON arrays (CBAPIRequestResponseBase.Add
    /// sends a collection such as CBKeyValuePairCollection as the array of its items).
    /// </summary>
    public static class CBAPIKnownTypes
    {
        private static readonly Lazy<List<Type>> _knownTypes = new Lazy<List<Type>>(Build);

        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            return _knownTypes.Value;
        }

        private static List<Type> Build()
        {
            List<Type> knownTypes = new List<Type> { typeof(int[]), typeof(long[]), typeof(string[]), typeof(Guid[]),
                typeof(bool[]), typeof(double[]), typeof(decimal[]), typeof(DateTime[]), typeof(object[]), typeof(System.Data.DataSet) };
            XsdDataContractExporter exporter = new XsdDataContractExporter();
            Assembly[] assemblies = { typeof(CBAPIRequest).Assembly, typeof(Models.UserData).Assembly, typeof(MesaUtilities.CBKeyValuePair).Assembly };

            foreach (Type type in assemblies.SelectMany(a => a.GetExportedTypes()))
            {
                if (type.ContainsGenericParameters || type.IsInterface || type.IsAbstract)
                    continue;
                if (type.IsEnum)
                {
                    knownTypes.Add(type);
                    continue;
                }
                bool contract = type.IsSerializable || type.IsDefined(typeof(DataContractAttribute), false);
                bool plain = type.IsClass && type.GetConstructor(Type.EmptyTypes) != null &&
                    !typeof(Delegate).IsAssignableFrom(type) && !typeof(Attribute).IsAssignableFrom(type) &&
                    !typeof(MarshalByRefObject).IsAssignableFrom(type) && !typeof(Exception).IsAssignableFrom(type);
                if (typeof(IEnumerable).IsAssignableFrom(type) || !(contract || plain) || !exporter.CanExport(type))
                    continue;
                knownTypes.Add(type);
                knownTypes.Add(type.MakeArrayType());
            }

            return knownTypes;
        }
    }
}
