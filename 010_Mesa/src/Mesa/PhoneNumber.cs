/*
 * Holds one phone number as a formatted display string, a clean form, an extension, a mask id, a
 * mask pattern and a country code. It is read from and written back to a DataRow by column name,
 * and each column is optional. Emptiness depends only on the formatted string. A null reference
 * and a number with an empty formatted string are both empty and equal to each other.
 */
using MesaUtilities;
using System;
using System.Data;

namespace Mesa
{
  [Serializable]
  public class PhoneNumber : IEquatable<PhoneNumber>
  {
    private string _formattedPhoneNumber = string.Empty;
    private string _cleanPhoneNumber = string.Empty;
    private string _extension = string.Empty;
    private int _maskId = 0;
    private string _phoneMask = string.Empty;
    private string _countryCode = string.Empty;

    public string FormattedPhoneNumber
    {
      get
      {
        return this._formattedPhoneNumber;
      }
      set
      {
        this._formattedPhoneNumber = value;
      }
    }

    public string CleanPhoneNumber
    {
      get
      {
        return this._cleanPhoneNumber;
      }
      set
      {
        this._cleanPhoneNumber = value;
      }
    }

    public string Extension
    {
      get
      {
        return this._extension;
      }
      set
      {
        this._extension = value;
      }
    }

    public int MaskId
    {
      get
      {
        return this._maskId;
      }
      set
      {
        this._maskId = value;
      }
    }

    public string PhoneMask
    {
      get
      {
        return this._phoneMask;
      }
      set
      {
        this._phoneMask = value;
      }
    }

    public string CountryCode
    {
      get
      {
        return this._countryCode;
      }
      set
      {
        this._countryCode = value;
      }
    }

    public PhoneNumber()
    {
    }

    public PhoneNumber(DataRow row, MesaSchema schema)
    {
      // Each column is read only if present, so a row without it leaves the field at its empty
      // default. A null schema stops the constructor before the mask id and mask details are read.
      if (row == null)
        return;
      if (row.Table.Columns.Contains("phonevalue"))
        this._formattedPhoneNumber = MesaUtilsBase.ParseString(row["phonevalue"]);
      if (row.Table.Columns.Contains("phonenumber"))
        this._cleanPhoneNumber = MesaUtilsBase.ParseString(row["phonenumber"]);
      if (row.Table.Columns.Contains("extension"))
        this._extension = MesaUtilsBase.ParseString(row["extension"]);
      if (schema == null)
        return;
      if (row.Table.Columns.Contains("maskid"))
        this._maskId = MesaUtilsBase.ParseInteger(row["maskid"], 0);
      SchemaMask maskById = new SchemaMask();
      if (maskById == null)
        return;
      this._phoneMask = maskById.Mask;
      this._countryCode = maskById.CountryCode;
    }

    public bool ToDataRow(ref DataRow row)
    {
      // Only columns present in the row are written, and each only when its current value differs.
      // The result is true when any of the three text columns exists and its matching field is
      // non-empty, so a caller can tell whether the row carries a number. The mask id never
      // affects the result.
      bool flag = false;
      if (row != null)
      {
        if (row.Table.Columns.Contains("phonevalue"))
        {
          if (!object.Equals(row["phonevalue"], this._formattedPhoneNumber))
            row["phonevalue"] = this._formattedPhoneNumber;
          if (!string.IsNullOrEmpty(this._formattedPhoneNumber))
            flag = true;
        }
        if (row.Table.Columns.Contains("phonenumber"))
        {
          if (!object.Equals(row["phonenumber"], this._cleanPhoneNumber))
            row["phonenumber"] = this._cleanPhoneNumber;
          if (!string.IsNullOrEmpty(this._cleanPhoneNumber))
            flag = true;
        }
        if (row.Table.Columns.Contains("extension"))
        {
          if (!object.Equals(row["extension"], this._extension))
            row["extension"] = this._extension;
          if (!string.IsNullOrEmpty(this._extension))
            flag = true;
        }
        if (row.Table.Columns.Contains("maskid") && !object.Equals(row["maskid"], this._maskId) && !object.Equals(row["maskid"], this._maskId))
          row["maskid"] = this._maskId;
      }
      return flag;
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as PhoneNumber);
    }

    /// <summary>
    /// Empty numbers hash to 0, and others hash by the formatted string. Equal numbers always share
    /// that string, so hashing stays consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
      if (PhoneNumber.IsEmpty(this))
        return 0;
      return this._formattedPhoneNumber.GetHashCode();
    }

    public bool Equals(PhoneNumber other)
    {
      // Two empty numbers, including null, are equal, while an empty and a non-empty number never
      // are. Otherwise the formatted string, clean string, mask id and extension must all match,
      // with strings compared ordinally. Country code and mask pattern are ignored.
      if (PhoneNumber.IsEmpty(this))
        return PhoneNumber.IsEmpty(other);
      if (PhoneNumber.IsEmpty(other))
        return false;
      string str1 = this._formattedPhoneNumber;
      string str2 = other.FormattedPhoneNumber;
      if (str1 == str2)
      {
        string str3 = this._cleanPhoneNumber;
        string str4 = other.CleanPhoneNumber;
        if ((str3 == str4 ? (this._maskId == other.MaskId ? 1 : 0) : 0) != 0)
        {
          string extension1 = this.Extension;
          string extension2 = other.Extension;
          return extension1 == extension2;
        }
      }
      return false;
    }

    public override string ToString()
    {
      // Example: country code "CC" and formatted "N" give "[CC]   N" with three spaces. Without a
      // country code, the formatted string is returned alone.
      if (this._countryCode.Length == 0)
        return this._formattedPhoneNumber;
      return string.Format("[{0}]   {1}", this._countryCode, this._formattedPhoneNumber);
    }

    public static bool IsEmpty(PhoneNumber number)
    {
      // Only the formatted string decides emptiness, so a number with just a clean string or an
      // extension still counts as empty.
      if (number != null)
        return string.IsNullOrEmpty(number.FormattedPhoneNumber);
      return true;
    }
  }
}
