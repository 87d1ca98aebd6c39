using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// Object types the presenters open. IncidentForm is the case form (its actions are the case
	/// ones); the numbers come from the field constant classes of MesaUtilities.
	/// </summary>
	public enum ObjectType
	{
		User = SchemaObjectType.User,
		Activity = ActivityFields.ObjectType,
		Contact = ContactFields.ObjectType,
		Opportunity = OpportunityFields.ObjectType,
		Case = CaseFields.ObjectType,
		IncidentForm = CaseFields.ObjectType,
		Forecast = ForecastFields.ObjectTypeForecast,
		RollUpForecast = ForecastFields.ObjectTypeRollupForecast
	}

	/// <summary>
	/// Object types that pick a form's presenter and model. A sale is a lead, a sale item a
	/// product line item.
	/// </summary>
	public enum RelationshipBasedMesaObjectTypeEnums
	{
		Contact = ContactFields.ObjectType,
		Case = CaseFields.ObjectType,
		Contract = ContractFields.ObjectType,
		Asset = AssetFields.ObjectType,
		Opportunity = OpportunityFields.ObjectType,
		Forecast = ForecastFields.ObjectTypeForecast,
		Sale = SalesFields.ObjectTypeLead,
		SaleItem = ProductLineItemFields.ObjectType,
		GTPhone = PhoneFields.ObjectType
	}

	/// <summary>
	/// Fields every object has.
	/// </summary>
	public enum MesaField
	{
		ObjectId = ObjectField.ObjectID,
		Name = ObjectField.Name
	}

	/// <summary>
	/// The name parts of a person.
	/// </summary>
	public enum PersonField
	{
		FirstName = ContactFields.FirstName,
		MiddleName = ContactFields.MiddleName,
		LastName = ContactFields.LastName
	}

	/// <summary>
	/// Contact fields: the name parts, the full name and the display name (the object's name).
	/// </summary>
	public enum ContactField
	{
		FirstName = ContactFields.FirstName,
		MiddleName = ContactFields.MiddleName,
		LastName = ContactFields.LastName,
		FullName = ContactFields.FullName,
		DisplayName = GenericFields.Name
	}

	/// <summary>
	/// Case, contract and asset fields: the generated id, date reported, priority and status.
	/// </summary>
	public enum CaseField
	{
		CaseId = CaseFields.UniqueId,
		DateTime7 = CaseFields.DateReported,
		CaseEscalated = CaseFields.Priority,
		Status7 = GenericFields.Status
	}

	/// <summary>
	/// Opportunity fields. The forecast subtotal of an opportunity is its expected revenue.
	/// </summary>
	public enum OpportunityField
	{
		Name = GenericFields.Name,
		Company = OpportunityFields.CompanyLookup,
		Probability = OpportunityFields.Probability,
		Amount = OpportunityFields.Value,
		ExpectedRevenue = OpportunityFields.ExpectedRevenue,
		ForecastSubTotal = OpportunityFields.ExpectedRevenue,
		Status = SalesFields.Status,
		DatetTime4 = OpportunityFields.SaleDate
	}

	/// <summary>
	/// Forecast fields: the total, the close-date limit and the closed-items filter.
	/// </summary>
	public enum ForecastField
	{
		SubTotal = ForecastFields.ForecastTotal,
		CloseDate = ForecastFields.ShowOpportunitiesThroughDate,
		ExcludeClosed = ForecastFields.ShowInactives
	}
}
