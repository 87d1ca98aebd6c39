using Mesa;
using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    /// <summary>
    /// Object types the mobile layout never offers. User and asset take the schema's numbers; the
    /// user group, the second user kind and the two review types have no constant anywhere and
    /// take numbers no other object type uses (the server's schema must use the same).
    /// </summary>
    public enum dbObjectType
    {
        ptUser = SchemaObjectType.User,
        ptAsset = AssetFields.ObjectType,
        ptUserGroup = 54,
        ptQlbUser = 55,
        ptCompanyReview = 56,
        ptContactReview = 57
    }

    /// <summary>
    /// The object types a lookup field can point at that get single-line address fields.
    /// </summary>
    public enum dbObjectLookupType
    {
        dbOLTContact = ContactFields.ObjectType,
        dbOLTCompany = CompanyFields.ObjectType
    }

    /// <summary>
    /// Control types of the fields the mobile layout treats specially. SingleAddress is the
    /// address control; the grid kinds have no ItemCtrlType member and follow its last number.
    /// </summary>
    public enum ctrlType
    {
        SingleAddress = ItemCtrlType.Address,
        Grid = 7,
        Rollup = 8,
        SimpleGridFind = 9
    }
}
