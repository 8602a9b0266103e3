// Stand-in for the label host server: the workstation approval hub that AuthWindow talks to.
using Microsoft.AspNetCore.SignalR;
using PelsaRo.Labels;

namespace LabelHost;

/// <summary>
/// What the stand-in remembers of workstation groups, their keys and the tokens it issued.
/// </summary>
public class ApprovalState
{
    public class Group
    {
        public string PendingKey;
        public bool Approved;
        public string Username = string.Empty;
    }

    public readonly string OrganizationId = Guid.NewGuid().ToString();
    public readonly Dictionary<string, Group> Groups = new();
    /// <summary>
    /// Workstation key to its group key and the connection it is tied to.
    /// </summary>
    public readonly Dictionary<string, (string GroupKey, string ConnectionId)> Keys = new();
    public readonly HashSet<string> Tokens = new();

    public static string NewKey(int length) => Guid.NewGuid().ToString("N").Substring(0, length).ToUpperInvariant();
}

public class WorkstationApprovalHub : Hub
{
    private readonly ApprovalState _state;

    public WorkstationApprovalHub(ApprovalState state)
    {
        _state = state;
    }

    public WorkstationKeyResponse RequestWorkstationKey(string existingWorkstationGroupId, string existingUsername)
    {
        lock (_state)
        {
            string groupKey = existingWorkstationGroupId;
            if (string.IsNullOrEmpty(groupKey) || !_state.Groups.ContainsKey(groupKey))
            {
                groupKey = ApprovalState.NewKey(16);
                _state.Groups[groupKey] = new ApprovalState.Group();
            }
            ApprovalState.Group group = _state.Groups[groupKey];
            if (!string.IsNullOrEmpty(existingUsername)) group.Username = existingUsername;
            group.PendingKey ??= ApprovalState.NewKey(6);
            _state.Keys[group.PendingKey] = (groupKey, Context.ConnectionId);

            return new WorkstationKeyResponse
            {
                WorkstationKey = group.PendingKey,
                WorkstationGroupKey = groupKey,
                WorkstationPreviouslyApproved = group.Approved
            };
        }
    }

    public void DeleteWorkstationKey(string workstationKey)
    {
        lock (_state)
        {
            // Only pending keys are held in Keys, so the key removed is its group's pending one.
            if (workstationKey != null && _state.Keys.Remove(workstationKey, out var tied))
            {
                _state.Groups[tied.GroupKey].PendingKey = null;
            }
        }
    }
}
