using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace PelsaRo.Labels
{
	/// <summary>
	/// Interaction logic for AuthWindow.xaml
	/// </summary>
	public partial class AuthWindow : Window
	{
		private HubConnection connection;
		private string WorkstationGroupKey;
		private string Username;

		public AuthWindow()
		{
			GetAuthToken(false);
			InitializeComponent();
		}

		/// <summary>
		/// Each call builds a new hub connection and handlers; ForceNewToken first deletes the key
		/// shown, so the server makes a new one.
		/// </summary>
		private async void GetAuthToken(bool ForceNewToken)
		{
			APP_Config config = new APP_Config(MainWindow.configFilepath, MainWindow.configDirPath);
			// The connection of the key shown before is ended with its handlers.
			_ = connection?.DisposeAsync();
			HubConnection hub = connection = new HubConnectionBuilder()
				.WithUrl(MainWindow.ApiAuth)
				.Build();
			// When the connection drops, it restarts after a random whole-second wait of 0 to 4
			// seconds, unless a new key or the window's closing has ended it meanwhile.
			connection.Closed += async (error) =>
			{
				await Task.Delay(new Random().Next(0, 5) * 1000);
				if (hub == connection) { await hub.StartAsync(); }
			};

			// The approval arrives on a hub callback thread, so config writes and closing the
			// window are marshalled to the UI dispatcher.
			connection.On<WorkstationUserAuthObject>("WorkstationApproved", AuthObject =>
			{
				this.Dispatcher.Invoke(() =>
				{
					config.setAppSetting("AuthToken", AuthObject.Token);
					config.setAppSetting("OrganizationId", AuthObject.Organization.Id);
					config.setAppSetting("Username", AuthObject.Username);

					this.Hide();
					// Closing ends the ShowDialog call in MainWindow, which then re-reads the
					// saved token and organization.
					this.Close();
				});
			});

			try
			{
				// A failed start is swallowed; the key request below then throws and is swallowed
				// too, leaving the key label empty.
				await connection.StartAsync();
			}
				catch (Exception) { }

			try
			{
				WorkstationGroupKey = config.getAppSetting("WorkstationGroupKey");
				Username = config.getAppSetting("Username");
				if (ForceNewToken) { await connection.InvokeAsync("DeleteWorkstationKey", lblWorkstationKey.Content); }
				// The saved group key and username are sent so the server can reuse an existing
				// key for this workstation.
				var result = await connection.InvokeAsync<WorkstationKeyResponse>("RequestWorkstationKey", WorkstationGroupKey, Username);

				// This runs from the constructor before InitializeComponent, but only after the
				// first await completes, by which time the label exists.
				lblWorkstationKey.Content = result.WorkstationKey;

				// If this workstation has not previously been approved and
				// the GroupKey returned does not matched the saved one, save
				// the new GroupKey.
				if (!result.WorkstationPreviouslyApproved &&
					WorkstationGroupKey != result.WorkstationGroupKey)
				{
					config.setAppSetting("WorkstationGroupKey", result.WorkstationGroupKey);
				}
			}
			catch (Exception) { }
		}

		private void OpenBrowser_Click(object sender, RoutedEventArgs e)
		{
			// The displayed key is put into the {0} slot of the approval path.
			string ApiAuthLink = String.Format(MainWindow.ApiAuthLink, lblWorkstationKey.Content);
			Process browserLaunch = new Process();
			browserLaunch.StartInfo.UseShellExecute = true;
			browserLaunch.StartInfo.FileName = ApiAuthLink;
			browserLaunch.Start();
		}

		private void GenerateNewKey_Click(object sender, RoutedEventArgs e)
		{
			GetAuthToken(true);
		}

		protected override void OnClosed(EventArgs e)
		{
			_ = connection.DisposeAsync();
			connection = null;
			base.OnClosed(e);
		}
	}
}
