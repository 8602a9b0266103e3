/*
 * Downloads the whole item catalog from the TerminalSync items endpoint by requesting pages in
 * turn and joining their data lists. The auth token and organization id go out as default headers
 * on a single HttpClient owned by each service instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PelsaRo.Labels;

public class ItemService
{
    private readonly HttpClient _httpClient;

    /// <summary>
    /// The request path starts with a slash, so it resolves against the host root of baseUrl and
    /// drops any path part of baseUrl.
    /// </summary>
    public ItemService(string baseUrl, string authToken, string organizationId)
    {
        _httpClient = new HttpClient { BaseAddress = new Uri(baseUrl) };
        _httpClient.DefaultRequestHeaders.Add("AuthToken", authToken);
        _httpClient.DefaultRequestHeaders.Add("x-organizationId", organizationId);
    }

    /// <summary>
    ///     Fetches all items from TerminalSync API in pages.
    /// </summary>
    /// <param name="pageSize">Number of items per page (default 1000).</param>
    /// <returns>List of all ArItemDto objects.</returns>
    public async Task<List<ArItemDto>> GetAllItemsAsync(int pageSize = 1000)
    {
        var allItems = new List<ArItemDto>();
        var page = 1;
        var hasMore = true;

        while (hasMore)
        {
            var response = await _httpClient.GetAsync($"/api/TerminalSync/items?page={page}&pageSize={pageSize}");
            var content = await response.Content.ReadAsStringAsync();

            // A failing page throws SimpleHttpResponseException carrying the status code and
            // response body, and the items gathered from earlier pages are lost.
            if (!response.IsSuccessStatusCode)
            {
                if (response.Content != null) response.Content.Dispose();
                throw new SimpleHttpResponseException(response.StatusCode, content);
            }

            var result = JsonConvert.DeserializeObject<ApiResponseModel<List<ArItemDto>>>(content);
            // The stop test uses the Page and Limit the server reports. With Total 2500 and Limit
            // 1000, pages 1 and 2 give 1000 and 2000, both below 2500, and page 3 gives 3000,
            // which ends the loop. A null body or missing paging data also ends it.
            if (result != null && result.data != null) allItems.AddRange(result.data);

            // Stop if we've got all items
            if (result == null || result.PagingData == null ||
                result.PagingData.Page * result.PagingData.Limit >= result.PagingData.Total)
                hasMore = false;
            else
                page++;
        }

        return allItems;
    }

    public class SimpleHttpResponseException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public SimpleHttpResponseException(HttpStatusCode statusCode, string content) : base(content)
        {
            StatusCode = statusCode;
        }
    }
}
