/*
 * Looks up a validation bit mask per item type, built once from data rows, and uses it to adjust
 * values on the way into and out of storage. Bit value 1 clamps a value to 0 through 100 when
 * saving. Bit value 2 divides a Double by 100 when saving and multiplies it by 100 when showing.
 * Validate picks the direction and does nothing for a type without a mask.
 */
using System;
using System.Collections;
using System.Data;

using MesaUtilities;


namespace Mesa
{
	[Serializable]
	public class MesaItemValidation
	{
        private Hashtable hshtblValidationItems = null;

        /// <summary>
        /// Keeps the first row for each type and skips rows whose type or validations is not
        /// positive. Any exception, such as a missing column, is swallowed and keeps the rows read
        /// so far. A null or empty array builds no table, so every type gets mask 0.
        /// </summary>
        public MesaItemValidation(DataRow[] drArray)
		{
            if (drArray != null && drArray.Length > 0)
            {
                this.hshtblValidationItems = new Hashtable(drArray.Length);
                try
                {
                    int type = 0;
                    int validations = 0;

                    for (int i = 0; i < drArray.Length; i++)
                    {
                        type = MesaUtilsBase.ParseInteger(drArray[i]["type"], 0);
                        validations = MesaUtilsBase.ParseInteger(drArray[i]["validations"], 0);

                        if (type > 0 && validations > 0 && !hshtblValidationItems.Contains(type))
                        {
                            hshtblValidationItems.Add(type, validations);
                        }
                    }
                }
                catch { }
            }
		}

		public bool HasValidations(Int32 itemType)
		{
            return (0 < this.GetValidationBits(itemType));
		}

		public void Validate(Int32 itemType, ref Object itemValue, Boolean forShowing)
		{
            Int32 validationBits = this.GetValidationBits(itemType);

            if (validationBits > 0)
            {
                if (forShowing)
                {
                    ValidateValueWithBitsForShowing(validationBits, ref itemValue);
                }
                else
                {
                    ValidateValueWithBitsForSaving(validationBits, ref itemValue);
                }
            }
		}

        public Int32 GetValidationBits(Int32 itemType)
        {
            Int32 validationBits = 0;

            if (this.hshtblValidationItems != null)
                if (this.hshtblValidationItems.ContainsKey(itemType))
                {
                    // Keys and values were added as boxed Int32, so an Int32 item type finds its
                    // entry and the unboxing cast matches.
                    validationBits = (Int32)this.hshtblValidationItems[itemType];
                }

            return validationBits;
        }

        public static void ValidateValueWithBitsForSaving(Int32 validationBits, ref Object itemValue)
        {
            if (validationBits <= 0) return;

            // The clamp runs before the scaling, so with both bits 150.0 becomes 100.0 and then
            // 1.0. Anything ParseInteger turns below zero, its -1 default included, becomes 0,
            // kept as a Double for Double input; values within range are left as they were.
            if ((validationBits & 1) != 0)
            {
                int val = MesaUtilsBase.ParseInteger(itemValue, -1);
                if (val < 0) itemValue = (itemValue is Double) ? (Object)0.0 : 0;
                if (val > 100)
                {

                    itemValue = (itemValue is Double) ? (Object)100.0 : 100;
                }
            }
            // A value that is not a Double becomes 0.0, while a Double of 45.0 is stored as 0.45.
            if ((validationBits & 2) != 0)
            {
                Double val = 0;
                if (itemValue is Double)
                {
                    val = (Double)itemValue;
                    if (Math.Abs(val) != 0) // zero needs no special casing, simply set outparam
                    {
                        val /= 100.0;
                    }
                }

                itemValue = val;
            }
        }

        public static void ValidateValueWithBitsForShowing(Int32 validationBits, ref Object itemValue)
        {
            if (validationBits <= 0) return;

            // Showing reverses the save scaling, so 0.45 becomes 45.0. Bit value 1 has no effect
            // here, and a value that is not a Double becomes 0.0.
            if ((validationBits & 2) != 0)
            {
                Double val = 0;
                if (itemValue is Double)
                {
                    val = (Double)itemValue;
                    if (val != 0) // zero needs no special casing, simply set outparam
                    {
                        val *= 100.0;
                    }
                }

                itemValue = val;
            }
        }
    }
}
