namespace PelsaRo.Labels;

/// <summary>
/// Envelope for paged API results. Property names must match the JSON, and "data" is lowercase to
/// match it.
/// </summary>
public class ApiResponseModel<T> where T : class
{
    public T data { get; set; }
    public PagingData PagingData { get; set; }
}

public class PagingData
{
    /// <summary>
    ///     Count of returned items
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    ///     Max items per page
    /// </summary>
    public int Limit { get; set; }

    /// <summary>
    ///     Current page
    /// </summary>
    public int Page { get; set; }

    /// <summary>
    ///     Total count of all items
    /// </summary>
    public int Total { get; set; }
}
