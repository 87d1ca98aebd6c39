using System;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    /// <summary> The base class for all the other fields/properties. Maintains only item type, data, display information and if is UTC or not. </summary>
    [KnownType(typeof(LinkedField))]
    public class BasicField
    {
        public BasicField()
        {
        }

        /// <summary>
        /// Copy constructor. It copies only the base members listed here.
        /// </summary>
        public BasicField(BasicField basicField)
        {
            ItemType = basicField.ItemType;
            FieldId = basicField.FieldId;
            DataValue = basicField.DataValue;
            DisplayValue = basicField.DisplayValue;
            IsUTC = basicField.IsUTC;
            LookupType = basicField.LookupType;
        }

        /// <summary> The item type of the field. For example Cards First Name is 5. </summary>
        public int ItemType { get; set; }
        /// <summary> Tge field id member that uniquely identifies a field as ObjectType:ItemType. </summary>
        public string FieldId { get; set; }
        /// <summary> The raw value of the field. </summary>
        public string DataValue { get; set; }
        /// <summary> The display value of the field (formatted). </summary>
        public string DisplayValue { get; set; }
        /// <summary> Flags if this is a UTC (DateTime) field. </summary>
        public bool IsUTC { get; set; }
        /// <summary> The lookup type of this item. For example Opportunity Rep is 10101 </summary>
        public int LookupType { get; set; }
    }

    /// <summary> A linked field. Holds information what type the linked field is, wheter fields are multiples, or its label. </summary>
    [KnownType(typeof(AddressField))]
    [KnownType(typeof(PhoneField))]
    [KnownType(typeof(EmailAddressField))]
    public class LinkedField : BasicField
    {
        /// <summary> The label (caption) the field. </summary>
        public string Label { get; set; }

        public LinkedField()
        {
        }

        /// <summary>
        /// Copies only the base members. Label is left null.
        /// </summary>
        public LinkedField(BasicField field)
        {
            ItemType = field.ItemType;
            FieldId = field.FieldId;
            DataValue = field.DataValue;
            DisplayValue = field.DisplayValue;
            IsUTC = field.IsUTC;
            LookupType = field.LookupType;
        }
    }

    /// <summary> An Email Address linked field. Keeps track of the corresponding Email Address. </summary>
    public class EmailAddressField : LinkedField
    {
        /// <summary> The Email Address of the field. </summary>
        public string EmailAddress
        {
            get { return DisplayValue; }
            set
            {
                DisplayValue = value;
                DataValue = value;
            }
        }
    }

    /// <summary> An Address linked field. Holds information about each part of the address. </summary>
    public class AddressField : LinkedField
    {
        /// <summary> Address Line 1. Basically holds the address number and street name. </summary>
        public string Line1 { get; set; }
        /// <summary> Address Line 2. This address can have the apartment or suite number. </summary>
        public string Line2 { get; set; }
        /// <summary> Address Line 3. </summary>
        public string Line3 { get; set; }
        /// <summary> The City of this address. </summary>
        public string City { get; set; }
        /// <summary> The County of this address. </summary>
        public string County { get; set; }
        /// <summary> The State (or Province) of this address. </summary>
        public string State { get; set; }
        /// <summary> The Zipcode. </summary>
        public string ZipCode { get; set; }
        /// <summary> The Country of this address. </summary>
        public string Country { get; set; }
    }

    /// <summary> A Phone Number linked field. Holds country code information, mask and the actual phone number. </summary>
    public class PhoneField : LinkedField
    {
        /// <summary> The country code primary key. </summary>
        public int CountryCodeId { get; set; }
        /// <summary> The country code. </summary>
        public int CountryCode { get; set; }
        /// <summary> The phone mask. </summary>
        public String PhoneMask { get; set; }
        /// <summary> The phone number. It removes formatting characters (() - ) when setting the value and uses the mask when getting it. </summary>
        public string PhoneNumber
        {
            // Gets the display form as it was set. DataValue holds the cleaned digits used for
            // storage.
            get { return DisplayValue; }
            set
            {
                DisplayValue = value;
                DataValue = MesaUtilsBase.CleanPhoneNumber(value);
            }
        }
    }

    /// <summary> Holds information about a Linked Object (org/contact). </summary>
    public class LinkedObject
    {
        /// <summary> The id of the linked object. </summary>
        public Guid ObjectId { get; set; }
        /// <summary> The linked object type. </summary>	
        public int ObjectType { get; set; }
        /// <summary> The name of the linked object. </summary>	
        public string Name { get; set; }
        /// <summary> The depth level. </summary>	
        public int LinkedLevel { get; set; }
        /// <summary> The total size of records in the next level. This will tell us if we will have any more records or we are in the last level. </summary>	
        public int LinkedCount { get; set; }
    }
}
