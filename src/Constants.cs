/*
 * Enumerations shared by the labels program, several with explicit numbers so each member keeps a
 * fixed integer value.
 */
namespace PelsaRo.Labels
{
	public enum OrganizationSubscriptionStatus
	{
		Trial,
		Active,
		Expired,
		Paused,
		PaymentNeeded,
		Disabled,
		Unpaid,
	}
	public enum SearchableFieldTypeEnum
	{
		Unknown = -1,
		Text = 1,
		Barcode = 2,
		Number = 3
	}
	public enum SetupStepStatusEnum
	{
		GettingStarted = 0,
		QuickBooksSetup = 1,
		OrgSetup = 2,
		ReviewData = 3,
		ConfirmImport = 4,
		FinalizeSetup = 5,
		QuickSetup = 6,
		AdvancedSetup = 7,
		CreateDefaultCustomer = 16,
		CreateWorkstationProfile = 17,
		CreateUserProfile = 18,
		CreateDefaultAccountMappings = 19,
		CreateWorkstationUser = 20,
		Done = 99
	}
	public enum DayOfWeekEnum
	{
		Monday = 0,
		Tuesday = 1,
		Wednesday = 2,
		Thursday = 3,
		Friday = 4,
		Saturday = 5,
		Sunday = 6
	}
	public enum ArItemTypeEnum
	{
		Category
	}
	/// <summary>
	/// The settings file stores the template as its integer and casts it back, so a missing or
	/// unreadable value parses to 0, which is StandardLabel.
	/// </summary>
	public enum LabelTemplate
	{
		StandardLabel = 0,
		StandardLabelNoPrice = 1
	}
}
