/*
 * Shows the organization's items from the labels API in a filterable grid and prints labels for
 * the selected rows. At startup, settings are read from a machine-wide config file. GetItemsOrAuth
 * retries the item fetch every three seconds and opens the AuthWindow dialog on an error status
 * until a fetch succeeds. Meanwhile APIPopulateList waits for that first list and copies it into
 * the RegisterItemList resource. AuthReturnType, PublicItemList and LoadingData are the state
 * these methods share. Search text, ShowInactive and LoadingData drive the view's filter, and
 * Settings writes changed choices back to both the config file and the fields.
 */
using PelsaRo.Labels.Properties;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PelsaRo.Labels
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// The config file sits under the common application data folder, so every user of the
		/// machine reads and writes the same settings, including the auth token.
		/// </summary>
		public static string configDirPath = $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Contoso Software\\PelsaRo.Labels\\";
		public static string configFilepath = configDirPath + "PelsaRo.Labels.config";
		/// <summary>
		/// LABELS_API_URL, when set, replaces the default base address; the hub and approval-link
		/// addresses below are built from it once, when the type is initialized.
		/// </summary>
		private static string ApiURL = Environment.GetEnvironmentVariable("LABELS_API_URL") ?? "https://app.labelhost.example";
		public static string ApiAuth = ApiURL + "/hubs/WorkstationApproval";
		/// <summary>
		/// The {0} placeholder receives the workstation key when AuthWindow opens the approval page
		/// in the browser.
		/// </summary>
		public static string ApiAuthLink = ApiURL + "/login?path=/management/organization/workstationApproval/{0}";

		/// <summary>
		/// While true, the filter rejects every item, so rows added during SqlPopulateList's read
		/// stay hidden until its final refresh.
		/// </summary>
		private bool LoadingData;
		/// <summary>
		/// Stays at its default of 0 until a fetch finishes; GetItemsOrAuth treats 0 as no answer
		/// yet rather than as an error.
		/// </summary>
		private HttpStatusCode AuthReturnType;
		private string SelectedPrinter;
		private bool ShowInactive;
		private bool SortByCategory;
		private LabelTemplate SelectedTemplate;

		private string OrganizationId;
		private string AuthToken;

		/// <summary>
		/// Null until the first successful fetch; APIPopulateList waits on that, and a failed fetch
		/// leaves the previous list in place.
		/// </summary>
		private List<ArItemDto> PublicItemList;

		/// <summary>
		/// GetItemsOrAuth and APIPopulateList start without being awaited: one fetches while the
		/// other waits for its result.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();
			ReadConfig();
			// Both values must equal the empty string; if the config fails validation they stay
			// null, and this check does not open the dialog.
			if (AuthToken == string.Empty && OrganizationId == string.Empty) { SetupWorkstation(); }
			Show();
			GetItemsOrAuth();
			APIPopulateList();
		}

		/// <summary>
		/// A failed parse leaves false or 0, so a missing DefaultLabelTemplate gives 0, which casts
		/// to StandardLabel; nothing is read at all when the config fails validation.
		/// </summary>
		private void ReadConfig()
		{
			APP_Config config = new APP_Config(configFilepath, configDirPath);
			if (config.ValidateAppConfig())
			{
				Boolean.TryParse(config.getAppSetting("SortByCategory"),  out SortByCategory);
				Boolean.TryParse(config.getAppSetting("ShowInactive"),    out ShowInactive);
				SelectedPrinter = config.getAppSetting("SelectedPrinter");
				AuthToken       = config.getAppSetting("AuthToken");
				OrganizationId  = config.getAppSetting("OrganizationId");

				int parseType;
				Int32.TryParse(config.getAppSetting("DefaultLabelTemplate"),  out parseType);
				SelectedTemplate = (LabelTemplate)parseType;
			}
		}
			
		/// <summary>
		/// Each pass fetches, then waits three seconds. A 401 answer, for example, opens the setup
		/// dialog, which blocks until closed, and the next pass retries with the reloaded token.
		/// The loop ends at the first OK.
		/// </summary>
		private async void GetItemsOrAuth()
		{
			while (AuthReturnType != HttpStatusCode.OK)
			{
				await GetItemList();

				if (AuthReturnType != HttpStatusCode.OK && AuthReturnType != 0) { SetupWorkstation(); }

				await Task.Delay(3000);
			}
		}

		/// <summary>
		/// ShowDialog blocks until the AuthWindow closes, after which ReadConfig loads the token
		/// and organization that window saved.
		/// </summary>
		private void SetupWorkstation()
		{
			AuthWindow newAuthWindow = new AuthWindow();
			Window parentWindow = Window.GetWindow(this);
			// WPF refuses an owner window that has not been shown, so when called from the
			// constructor the dialog opens without an owner.
			if (parentWindow.Visibility == Visibility.Visible)
			{
				newAuthWindow.Owner = parentWindow;
			}

			newAuthWindow.ShowDialog();
			ReadConfig();
		}

		/// <summary>
		/// Any failure other than the service's own HTTP exception is recorded as BadRequest, so it
		/// also opens the setup dialog in GetItemsOrAuth. The list is assigned only on success.
		/// </summary>
		private async Task GetItemList()
		{
			try
			{
				PublicItemList = await new ItemService(ApiURL, AuthToken, OrganizationId).GetAllItemsAsync(1000);

				AuthReturnType = HttpStatusCode.OK;
			}
			catch (ItemService.SimpleHttpResponseException ex)
			{
				AuthReturnType = ex.StatusCode;
			}
			catch (Exception)
			{
				AuthReturnType = HttpStatusCode.BadRequest;
			}
		}

		/// <summary>
		/// Rebuilds the shared RegisterItemList from PublicItemList, clearing it first so that
		/// repeated calls replace rows rather than add them, then reapplies sorting and the filter.
		/// Exceptions are swallowed.
		/// </summary>
		private async void APIPopulateList()
		{
			try
			{
				// Polls once a second until the first successful fetch fills the list; later calls
				// use the list that GetItemList last fetched.
				while (PublicItemList == null) { await Task.Delay(1000); }

				RegisterItemList items = (RegisterItemList)this.Resources["RegisterItemList"];
				items.Clear();

				if (PublicItemList != null)
				{
					foreach (ArItemDto i in PublicItemList)
					{
						string Category;
						// Items without a CategoryId get an empty category even when their name
						// contains a colon.
						if (i.CategoryId != null && i.FullyQualifiedName.Contains(":"))
						{
							// Category is the fully qualified name up to the first colon;
							// "Drinks:Cola" gives "Drinks". A name without a colon gives no category.
							Category = i.FullyQualifiedName.Substring(0, i.FullyQualifiedName.IndexOf(":"));
						}
						else
						{
							Category = String.Empty;
						}

						// Type goes through TypeString, whose setter ignores unlisted strings, so
						// such an item keeps Type 0 and shows as Inventory. A null Description
						// becomes empty so the filter can search it.
						items.Add(new RegisterItem()
						{
							Name = i.Name,
							SKU = i.Sku,
							UnitPrice = i.UnitPrice,
							QboCreateTime = i.CreateTime,
							QboLastUpdateDateTime = i.LastUpdatedTime,
							TypeString = i.Type,
							Active = i.Active,
							QtyOnHand = i.QtyOnHand,
							Description = i.Description ?? string.Empty,
							PrefVendorRefName = i.PrefVendorRefName,
							Category = Category
						});
					}

					// Sorting is applied after all rows are added, and the refresh re-runs the
					// filter over the rebuilt list.
					ApplySortByCategory();
					CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource).Refresh();
					txtSearch.Focus();
				}
			}
			catch (Exception)
			{

			}
		}

		//gets the items from the local sql
		private void SqlPopulateList()
		{
			try
			{
				string server = string.Empty;
				string database = string.Empty;
				string username = string.Empty;
				string password = string.Empty;
				string connectionString = $"Server = {server}; Database = {database}; User Id = {username}; Password = {password};";

				Stopwatch timer = new Stopwatch();
				timer.Start();

				SqlConnection c = new SqlConnection(connectionString);
				c.Open();

				// The ordinals read below follow this column order: 2 UnitPrice, 3 and 4 the two
				// times, 5 Type, 6 Active, 7 Description, 8 PrefVendorRefName, 9 QtyOnHand and 10
				// ParentRefName, which becomes Category; reordering the SELECT would shift them.
				string query = $"SELECT Name, SKU, UnitPrice, QboCreateTime, QboLastUpdateDateTime, Type, Active, Description, PrefVendorRefName, QtyOnHand, ParentRefName FROM Items";
				// Set before any row is added, so the filter hides each row as it arrives until
				// the refresh below.
				LoadingData = true;

				SqlCommand command = new SqlCommand(query, c);
				SqlDataReader reader = command.ExecuteReader();
				RegisterItemList items = (RegisterItemList)this.Resources["RegisterItemList"];

				// Rows are appended to the shared list without clearing it first.
				while (reader.Read())
				{
					items.Add(new RegisterItem()
					{
						Name = reader["Name"].ToString(),
						SKU = reader["SKU"].ToString(),
						UnitPrice = reader.GetDecimal(2),
						QboCreateTime = reader.GetDateTime(3),
						QboLastUpdateDateTime = reader.GetDateTime(4),
						Type = reader.GetInt32(5),
						Active = reader.GetBoolean(6),
						QtyOnHand = reader.GetDecimal(9),
						Description = reader.IsDBNull(7) ? string.Empty : reader.GetString(7),
						PrefVendorRefName = reader.IsDBNull(8) ? string.Empty : reader.GetString(8),
						Category = reader.IsDBNull(10) ? string.Empty : reader.GetString(10)
					});
				}

				command.Dispose();

				reader.Close();

				c.Close();
				c.Dispose();

				timer.Stop();
				// Writes the load time in seconds to the console.
				Console.WriteLine(timer.Elapsed.TotalSeconds);

				LoadingData = false;

				CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource).Refresh();
				txtSearch.Focus();
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Clearing first means that turning the option off returns the view to collection order,
		/// and turning it on never stacks a second Category sort.
		/// </summary>
		private void ApplySortByCategory()
		{
			ICollectionView view = CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource);
			view.SortDescriptions.Clear();
			if (SortByCategory) { view.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending)); }
		}

		#region GUI Events
		private void UngroupButton_Click(object sender, RoutedEventArgs e)
		{
			ICollectionView view = CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource);
			if (view != null) { view.GroupDescriptions.Clear(); }
		}

		private void GroupButton_Click(object sender, RoutedEventArgs e)
		{
			ICollectionView view = CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource);
			if (view != null)
			{
				view.GroupDescriptions.Clear();
				// Replaces any grouping with one by Category; items with an empty category form a
				// group of their own.
				view.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
			}
		}

		private void txtSearch_TextChanged(object sender, RoutedEventArgs e)
		{
			CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource).Refresh();
		}

		private void txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource).Refresh();
					break;
			}
		}

		private void cmdSearch_Click(object sender, RoutedEventArgs e)
		{
			CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource).Refresh();
		}

		/// <summary>
		/// Runs for each item whenever the view refreshes, which the search box, the search button,
		/// the Enter key and Settings all trigger.
		/// </summary>
		private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
		{
			if (LoadingData)
			{
				e.Accepted = false;
				return;
			}

			// A non-empty search accepts case-insensitive substrings of Name or Description under
			// the current culture, so "cola" accepts "Diet Cola"; ShowInactive decides whether
			// inactive matches are kept.
			String SearchTerm = txtSearch.Text;
			RegisterItem item = e.Item as RegisterItem;
			if (item != null)
			{
				//if we have nothing in the text box
				if (SearchTerm == string.Empty)
				{
					//if we are showing inactive items, we show everything
					if (ShowInactive)
					{
						e.Accepted = true;
					}
					//otherwise show active items
					else
					{
						e.Accepted = item.Active;
					}
				}
				else
				{
					//if we are showing inactive items
					if (ShowInactive)
					{
						//search all items for the search term
						e.Accepted = item.Name.IndexOf(SearchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0 || item.Description.IndexOf(SearchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0;
					}
					else
					{
						//search active items for the search term
						e.Accepted = ((item.Name.IndexOf(SearchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0 || item.Description.IndexOf(SearchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0) && item.Active);
					}
				}
			}
		}

		private void PrintLabels_Click(object sender, RoutedEventArgs e)
		{
			if (dataGrid1.SelectedItems.Count > 0)
			{
				PrintDialog dlg = new PrintDialog();
				// Preselects the saved printer's queue, when it is installed, before the dialog
				// opens, so the user can still change printer.
				dlg.PrintQueue = new System.Printing.LocalPrintServer().GetPrintQueues(new[] { System.Printing.EnumeratedPrintQueueTypes.Local, System.Printing.EnumeratedPrintQueueTypes.Connections })
					.FirstOrDefault(queue => queue.FullName == SelectedPrinter) ?? dlg.PrintQueue;

				bool? result = dlg.ShowDialog();
				if (result == true)
				{
					// A ticket without a copy count gives 0, which queues nothing.
					int CopyCount = dlg.PrintTicket.CopyCount.GetValueOrDefault();
					string PrinterName = dlg.PrintQueue.FullName;
					List<RegisterItem> QueueList = new List<RegisterItem>();


					// Find out how many items we've got selected and how many copies need to be printed
					// Send the selected items into a list to be sent through the label renderer for printing
					for (int i = 0; i < dataGrid1.SelectedItems.Count; i++)
					{
						// Copies of an item stay together: items A and B with 3 copies queue A, A,
						// A, B, B, B.
						for (int j = 0; j < CopyCount; j++)
						{
							QueueList.Add((RegisterItem)dataGrid1.SelectedItems[i]);
						}
					}

					// All labels are rendered into one string and sent to the chosen queue as a
					// single raw job.
					string LabelZPL = LabelRenderer.RenderLabel(QueueList, SelectedTemplate);
					RawPrinterHelper.SendStringToPrinter(PrinterName, LabelZPL);
				}
			}
		}

		/// <summary>
		/// A failed fetch leaves PublicItemList unchanged, so the grid is rebuilt from the last
		/// successful list.
		/// </summary>
		private async void Refresh_Click(object sender, RoutedEventArgs e)
		{
			await GetItemList();
			APIPopulateList();
		}

		/// <summary>
		/// Baseline values come from the config file, not from the fields. Each setting is written
		/// back, and its field updated, only when the dialog's value differs from that baseline.
		/// </summary>
		private void Settings_Click(object sender, RoutedEventArgs e)
		{
			APP_Config config = new APP_Config(configFilepath, configDirPath);
			string selectedPrinter = config.getAppSetting("SelectedPrinter");
			bool parseSortByCategory;
			Boolean.TryParse(config.getAppSetting("SortByCategory"),  out parseSortByCategory);
			bool parseShowInactive;
			Boolean.TryParse(config.getAppSetting("ShowInactive"),  out parseShowInactive);
			int parseType;
			Int32.TryParse(config.getAppSetting("DefaultLabelTemplate"),  out parseType);
			LabelTemplate selectedTemplate = (LabelTemplate)parseType;

			Settings newSettings = new Settings(parseSortByCategory, parseShowInactive, selectedTemplate, selectedPrinter);

			if (newSettings.ShowDialog().GetValueOrDefault())
			{
				// With no printer selected, the saved name is kept.
				string newSelectedPrinterName = newSettings.cmbLabelPrinterName.SelectedItem?.ToString() ?? selectedPrinter;
				if (newSelectedPrinterName != selectedPrinter)
				{
					config.setAppSetting("SelectedPrinter", newSelectedPrinterName);
					SelectedPrinter = newSelectedPrinterName;
				}

				LabelTemplate newSelectedTemplate = (LabelTemplate)newSettings.cmbSelectedTemplate.SelectedItem;
				if (newSelectedTemplate != selectedTemplate)
				{
					config.setAppSetting("DefaultLabelTemplate", ((int)newSelectedTemplate).ToString());
					SelectedTemplate = newSelectedTemplate;
				}

				bool newSortByCategory = newSettings.cbSortByCategory.IsChecked.GetValueOrDefault();
				if (newSortByCategory != parseSortByCategory)
				{
					config.setAppSetting("SortByCategory", newSortByCategory.ToString());
					SortByCategory = newSortByCategory;
					// Sorting is reapplied at once; a ShowInactive change takes effect through the
					// refresh below.
					ApplySortByCategory();
				}

				bool newShowInactive = newSettings.cbShowInactive.IsChecked.GetValueOrDefault();
				if (newShowInactive != parseShowInactive)
				{
					config.setAppSetting("ShowInactive", newShowInactive.ToString());
					ShowInactive = newShowInactive;
				}

				CollectionViewSource.GetDefaultView(dataGrid1.ItemsSource).Refresh();
			}

			newSettings.Close();
		}
		#endregion
	}
}
