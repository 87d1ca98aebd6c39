/*
 * An expandable converter whose nested property list comes from CBTypeConverter, so sub-properties
 * get the same XML-driven visibility, read-only and serialization rules as top-level ones.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Mesa
{
    public class CBObjectConverter : ExpandableObjectConverter
    {
        public CBObjectConverter()
            : base()
        {

        }

        public override PropertyDescriptorCollection GetProperties(
                ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return CBTypeConverter.GetProperties(context, value, attributes);
        }


    }
}
