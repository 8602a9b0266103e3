using System;

namespace PelsaRo.Labels;

/// <summary>
/// Shared base for synced records. The defaults only apply when the JSON leaves a field out.
/// </summary>
public class ArSyncObjectDto
{
    /// <summary>
    ///     Id in the cloud
    /// </summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    ///     Whether this is an active item or not
    /// </summary>
    public bool Active { get; set; }

    public bool WasMerged { get; set; }

    /// <summary>
    ///     Id of the object this object was merged with.
    /// </summary>
    public string MergedToId { get; set; }

    /// <summary>
    ///     Time created in UTC.
    /// </summary>
    public DateTime CreateTime { get; set; } = DateTime.UtcNow;

    /// <summary>
    ///     Last time updated in UTC. Use this for concurrency control.
    /// </summary>
    public DateTime LastUpdatedTime { get; set; } = DateTime.UtcNow;

    public string UserUpdatedById { get; set; }

    public string UserCreatedById { get; set; }
}
