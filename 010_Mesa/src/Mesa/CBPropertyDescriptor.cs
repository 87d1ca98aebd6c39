/*
 * Wraps an existing property descriptor and forwards value access, reset and type metadata to it.
 * It keeps its own read-only, browsable and serializable flags, which CBTypeConverter changes per
 * property from XML rules, so a property grid sees the adjusted flags and not the wrapped
 * descriptor's. Its converter is also swapped so expandable sub-objects are filtered the same way.
 */
using System;
using System.ComponentModel;
using MesaUtilities;

namespace Mesa
{
    public class CBPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor; every forwarded call goes to it, so it must not be null.
        /// </summary>
        private PropertyDescriptor basePropertyDescriptor;
        private bool isReadOnly = false;
        private bool isBrowsable = true;
        private bool isSerializable = false;
        private string propertyXmlFile = string.Empty;

        public CBPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            isReadOnly = basePropertyDescriptor.IsReadOnly;
            isBrowsable = basePropertyDescriptor.IsBrowsable;
            // Serialization starts out tied to the wrapped descriptor's browsability, the same
            // pairing that SetBrowsable applies.
            IsSerializable = basePropertyDescriptor.IsBrowsable;
        }

        /// <summary>
        /// Returns the local flag, not the wrapped one, so SetReadOnly takes effect for whoever
        /// reads this descriptor.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public override bool IsBrowsable
        {
            get { return isBrowsable; }
        }

        public bool IsSerializable
        {
            get { return isSerializable; }
            set { isSerializable = value; }
        }

        public string PropertyXmlFile
        {
            get { return propertyXmlFile; }
            set { propertyXmlFile = value; }
        }

        /// <summary>
        /// Only expandable converters are replaced. Nested properties then come through
        /// CBTypeConverter with this property's name as context, while any other converter is
        /// returned unchanged.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                // Create a new converter based on the type we are converting.
                TypeConverter converter = basePropertyDescriptor.Converter;

                if (basePropertyDescriptor.Converter is ExpandableObjectConverter)
                    converter = new CBObjectConverter();

                return converter;
            }
        }

        public void SetReadOnly(bool isReadOnly)
        {
            this.isReadOnly = isReadOnly;
        }

        /// <summary>
        /// This also overwrites the serializable flag. A caller that needs a different serializable
        /// value must set IsSerializable after this call, as CBTypeConverter does.
        /// </summary>
        public void SetBrowsable(bool isBrowsable)
        {
            this.isBrowsable = isBrowsable;
            isSerializable = isBrowsable;
        }

        // Delegate everything but the things we're interested in to 
        // the base tag handler.
        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return basePropertyDescriptor.ComponentType; }
        }

        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }

        public override string Name
        {
            get { return basePropertyDescriptor.Name; }
        }

        public override Type PropertyType
        {
            get { return basePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override void SetValue(object component, object value)
        {
            basePropertyDescriptor.SetValue(component, value);
        }       

        public override object GetEditor(Type editorBaseType)
        {
            object editor = base.GetEditor(editorBaseType);
            return editor;
        }

    }
}
