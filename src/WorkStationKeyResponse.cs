using System;
using System.Collections.Generic;

namespace PelsaRo.Labels;

/// <summary>
/// Workstation registration response, carrying the group key and the user's auth details.
/// </summary>
public class WorkstationKeyResponse
{
    public string WorkstationKey { get; set; } = string.Empty;
    public string WorkstationGroupKey { get; set; } = string.Empty;
    public bool WorkstationPreviouslyApproved { get; set; }
    public WorkstationUserAuthObject WorkstationUserAuthObject { get; set; }
}

/// <summary>
/// Token and Organization.Id match the AuthToken and x-organizationId values that ItemService sends
/// as headers.
/// </summary>
public class WorkstationUserAuthObject
{
    public string Username { get; set; } = string.Empty;
    public string Token { get; set; } = string.Empty;
    public bool NeedsTokenRefresh { get; set; }
    public string UserId { get; set; } = string.Empty;
    public OrganizationDTO Organization { get; set; } = new();
    /// <summary>
    /// Null when no workstation is assigned.
    /// </summary>
    public int? WorkstationId { get; set; }
    public string WorkstationName { get; set; } = string.Empty;
    public int? WorkstationProfileId { get; set; }
}

/// <summary>
///     Model representing the organization and all its settings
/// </summary>
public class OrganizationDTO
{
    public string Id { get; set; } = string.Empty;

    /// <summary>
    ///     Name of the organization
    /// </summary>
    public string OrganizationName { get; set; } = string.Empty;

    /// <summary>
    ///     Last time this app did a complete full sync with QBO
    /// </summary>
    public DateTime LastCompleteFullSync { get; set; }

    public SetupStepStatusEnum SetupStatus { get; set; }
    public string DatabaseName { get; set; } = string.Empty;
    public bool AllowAbilitySupportAccess { get; set; }
    public bool AbilityBusinessOrganization { get; set; }

    /// <summary>
    ///     URL of the organization
    /// </summary>
    public string UrlSubdomain { get; set; } = string.Empty;

    /// <summary>
    ///     The id of the QBO File
    /// </summary>
    public string QboFileId { get; set; } = string.Empty;

    /// <summary>
    ///     Expiration date of the organizations subscription
    /// </summary>
    public DateTime TrialExpirationDate { get; set; }

    /// <summary>
    ///     Id of the organization in Stripe
    /// </summary>
    public string StripeAccountId { get; set; } = string.Empty;

    public string BillingAddress1 { get; set; } = string.Empty;
    public string BillingAddress2 { get; set; } = string.Empty;
    public string BillingCity { get; set; } = string.Empty;
    public string BillingZip { get; set; } = string.Empty;
    public string BillingState { get; set; } = string.Empty;
    public string BillingCountry { get; set; } = string.Empty;

    /// <summary>
    ///     End this subscription on this date.
    /// </summary>
    public DateTime SubscriptionEndDate { get; set; }

    /// <summary>
    ///     Date subscription was canceled.
    /// </summary>
    public DateTime? SubscriptionCanceledOn { get; set; }

    /// <summary>
    ///     Id of the customer account in Stripe
    /// </summary>
    public string StripeCustomerId { get; set; }

    public string SubscriptionId { get; set; }
    public OrganizationSubscriptionStatus SubscriptionStatus { get; set; }

    /// <summary>
    ///     List of available business hours for this organization
    /// </summary>
    public List<OrganizationBusinessHoursDto> BusinessHours { get; set; } = new();

    /// <summary>
    ///     Time zone id of the organization
    /// </summary>
    public string TimeZone { get; set; } = string.Empty;

    public bool OrganizationDisabled { get; set; }

    public string AffiliateId { get; set; }
}

public class OrganizationBusinessHoursDto
{
    public int? Id { get; set; }
    public string OrganizationId { get; set; } = string.Empty;
    public DayOfWeekEnum DayOfWeek { get; set; }
    /// <summary>
    /// Null times usually go with IsClosed; nothing here enforces that.
    /// </summary>
    public TimeSpan? OpenTimeSpan { get; set; }
    public TimeSpan? CloseTimeSpan { get; set; }
    public bool IsClosed { get; set; }
}
