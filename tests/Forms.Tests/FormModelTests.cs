/*
 * Checks, with no server, how TableModel and PhoneTableModel hold values set on a form before any
 * record is loaded. ValueChanged compares a candidate with the pending value for a type and item.
 * AddFieldToSave turns a pending phone into the rows a save sends. Each test builds its own model,
 * sets values through SetValue with an id from MesaSchema.Instance.BuildFieldId, and then queries
 * that same model. The assembly-wide attribute runs every test in the assembly one at a time.
 */
using System;
using System.Collections;
using Mesa;
using MesaUtilities;
using PrivaNo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Forms.Tests
{
    /// <summary>
    /// Rules the form models' open/edit/save path rests on, exercised before any record has been
    /// loaded from a server.
    /// </summary>
    public class FormModelTests
    {
        [Fact]
        public void TableModel_PendingValues_CompareClassAsNumberAndLookupByGuid()
        {
            TableModel model = new TableModel(ContactFields.ObjectType);
            Guid company = Guid.NewGuid();
            // The class is stored as the string "3". The asserts below expect the number 3 to
            // count as unchanged and "4" to count as changed.
            model.SetValue(MesaSchema.Instance.BuildFieldId(4, (int)ObjectField.Class), "3");
            model.SetValue(MesaSchema.Instance.BuildFieldId(4, 1025), new NameGuidType("Acme", company, 3));

            Assert.False(model.ValueChanged(4, -1, (int)ObjectField.Class, 3));
            Assert.True(model.ValueChanged(4, -1, (int)ObjectField.Class, "4"));
            // Only the Guid decides here: a different name with the same Guid is unchanged, and a
            // new Guid is changed. Null against a stored value also counts as changed.
            Assert.False(model.ValueChanged(4, -1, 1025, new NameGuidType("Acme Inc.", company, 3)));
            Assert.True(model.ValueChanged(4, -1, 1025, new NameGuidType("Acme", Guid.NewGuid(), 3)));
            Assert.True(model.ValueChanged(4, -1, 1025, null));
            // Item 1026 was never set, so an empty string compared against nothing is expected to
            // count as unchanged.
            Assert.False(model.ValueChanged(4, -1, 1026, string.Empty));
        }

        [Fact]
        public void TableModel_PendingPhone_ChangesWhenNumberMaskOrExtensionDiffersOrIsCleared()
        {
            TableModel model = new TableModel(ContactFields.ObjectType);
            PhoneNumber stored = new PhoneNumber { FormattedPhoneNumber = "(555) 010-0100", CleanPhoneNumber = "5550100100", Extension = "12", MaskId = 1 };
            model.SetValue(MesaSchema.Instance.BuildFieldId(4, 1035), stored);

            PhoneNumber sameWithCountry = new PhoneNumber { FormattedPhoneNumber = "(555) 010-0100", CleanPhoneNumber = "5550100100", Extension = "12", MaskId = 1, CountryCode = "1" };
            PhoneNumber otherExtension = new PhoneNumber { FormattedPhoneNumber = "(555) 010-0100", CleanPhoneNumber = "5550100100", Extension = "13", MaskId = 1 };
            // CountryCode is not part of the comparison but Extension is, and an empty PhoneNumber
            // counts as clearing the stored one.
            Assert.False(model.ValueChanged(4, -1, 1035, sameWithCountry));
            Assert.True(model.ValueChanged(4, -1, 1035, otherExtension));
            Assert.True(model.ValueChanged(4, -1, 1035, new PhoneNumber()));
        }

        [Fact]
        public void PhoneTableModel_SavesPhoneAsItsFourStoredFields()
        {
            PhoneTableModel model = new PhoneTableModel();
            string phoneId = MesaSchema.Instance.BuildFieldId(PhoneFields.ObjectType, PhoneFields.FormattedNumber);
            PhoneNumber phone = new PhoneNumber { FormattedPhoneNumber = "(555) 010-0100", CleanPhoneNumber = "5550100100", Extension = "12", MaskId = 7 };
            ArrayList fields = new ArrayList();

            // The phone fans out into four FieldData rows in a fixed order: formatted number,
            // clean number, extension, then mask id as an int. Each is keyed "[58],item". The
            // plain text field after it adds one row, for five in all.
            model.AddFieldToSave(fields, phoneId, phone);
            model.AddFieldToSave(fields, MesaSchema.Instance.BuildFieldId(PhoneFields.ObjectType, 1211), "desk");

            Assert.Equal(5, fields.Count);
            Assert.Equal(new object[] { "[58],1035", "(555) 010-0100" }, Pair(fields[0]));
            Assert.Equal(new object[] { "[58],1036", "5550100100" }, Pair(fields[1]));
            Assert.Equal(new object[] { "[58],1080", "12" }, Pair(fields[2]));
            Assert.Equal(new object[] { "[58],5802", 7 }, Pair(fields[3]));
            Assert.Equal(new object[] { "[58],1211", "desk" }, Pair(fields[4]));
            Assert.Equal(typeof(PhoneNumber), model.GetDataType(PhoneFields.ObjectType, PhoneFields.FormattedNumber));
        }

        [Fact]
        public void PhoneTableModel_PendingPhone_ReadsBackBeforeLoad()
        {
            PhoneTableModel model = new PhoneTableModel();
            PhoneNumber phone = new PhoneNumber { FormattedPhoneNumber = "(555) 010-0100", CleanPhoneNumber = "5550100100", MaskId = 1 };
            model.SetValue(MesaSchema.Instance.BuildFieldId(PhoneFields.ObjectType, PhoneFields.FormattedNumber), phone);

            // Assert.Same expects the very instance that was set, not an equal copy.
            Assert.Same(phone, model.GetValue(PhoneFields.FormattedNumber));
        }

        private static object[] Pair(object fieldData)
        {
            // The direct cast throws InvalidCastException if an entry is not a FieldData.
            FieldData fd = (FieldData)fieldData;
            return new object[] { fd.FieldID, fd.Value };
        }
    }
}
