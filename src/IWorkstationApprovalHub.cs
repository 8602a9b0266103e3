/*
 * The workstation approval hub's client callback and two server calls, under the same names that
 * AuthWindow uses as strings on its hub connection.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System.Threading.Tasks;

namespace PelsaRo.Labels
{
	public interface IWorkstationApprovalHub
	{
		Task WorkstationApproved(WorkstationUserAuthObject workstationUserAuthObject);
		Task<WorkstationKeyResponse> RequestWorkstationKey(string existingWorkstationGroupId, string existingUsername);
		Task DeleteWorkstationKey(string workstationKey);	
	}
}
