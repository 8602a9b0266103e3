/*
 * Holds one row of the item grid, filled either from an API item or from a SQL row. Each setter
 * stores its value only when it differs and raises no change event. RegisterItemList is the
 * collection the main window keeps as a resource and rebuilds.
 */
using System;
using System.Collections.ObjectModel;

namespace PelsaRo.Labels
{
	public class RegisterItem
	{
		private string m_ParentRefName = string.Empty;
		private string m_Name = string.Empty;
		private string m_SKU = string.Empty;
		private decimal m_UnitPrice = 0.0M;
		/// <summary>
		/// Both times default to the moment of construction, not to an empty date.
		/// </summary>
		private DateTime m_QboCreateTime = DateTime.Now;
		private DateTime m_QboLastUpdateDateTime = DateTime.Now;
		private bool m_Active;
		private decimal m_QtyOnHand = 0.0M;
		private string m_Description = string.Empty;
		private string m_PrefVendorRefName = string.Empty;
		private int m_Type;

		public RegisterItem() { }

		/// <summary>
		/// Category is stored in m_ParentRefName, which the SQL load fills from the ParentRefName
		/// column.
		/// </summary>
		public string Category
		{
			get { return m_ParentRefName; }
			set
			{
				if (value != m_ParentRefName)
				{
					m_ParentRefName = value;
				}
			}
		}

		public string Name
		{
			get { return m_Name; }
			set
			{
				if (value != m_Name)
				{
					m_Name = value;
				}
			}
		}

		public string Description
		{
			get { return m_Description; }
			set
			{
				if (value != m_Description)
				{
					m_Description = value;
				}
			}
		}

		public string SKU
		{
			get { return m_SKU; }
			set
			{
				if (value != m_SKU)
				{
					m_SKU = value;
				}
			}
		}

		public decimal UnitPrice
		{
			get { return m_UnitPrice; }
			set
			{
				if (value != m_UnitPrice)
				{
					m_UnitPrice = value;
				}
			}
		}

		public decimal QtyOnHand
		{
			get { return m_QtyOnHand; }
			set
			{
				if (value != m_QtyOnHand)
				{
					m_QtyOnHand = value;
				}
			}
		}

		public int Type
		{
			get { return m_Type; }
			set
			{
				if (value != m_Type)
				{
					m_Type = value;
				}
			}
		}
		/// <summary>
		/// A text view of Type: 0 is Inventory, 1 Non-Inventory, 2 Service, and any other number,
		/// such as 5, reads as Unknown.
		/// </summary>
		public string TypeString
		{
			get
			{
				switch (m_Type)
				{
					case 0:
						return "Inventory";

					case 1:
						return "Non-Inventory";

					case 2:
						return "Service";

					default:
						return "Unknown";
				}
			}

			// Unrecognised strings and null leave Type unchanged.
			set
			{
				switch (value)
				{
					case "Inventory":
						m_Type = 0;
						break;

					case "Non-Inventory":
						m_Type = 1;
						break;

					case "Service":
						m_Type = 2;
						break;
				}
			}
		}

		public string PrefVendorRefName
		{
			get { return m_PrefVendorRefName; }
			set
			{
				if (value != m_PrefVendorRefName)
				{
					m_PrefVendorRefName = value;
				}
			}
		}

		public DateTime QboCreateTime
		{
			get { return m_QboCreateTime; }
			set
			{
				if (value != m_QboCreateTime)
				{
					m_QboCreateTime = value;
				}
			}
		}

		public DateTime QboLastUpdateDateTime
		{
			get { return m_QboLastUpdateDateTime; }
			set
			{
				if (value != m_QboLastUpdateDateTime)
				{
					m_QboLastUpdateDateTime = value;
				}
			}
		}

		public bool Active
		{
			get { return m_Active; }
			set
			{
				if (value != m_Active)
				{
					m_Active = value;
				}
			}
		}
	}

	/// <summary>
	/// Adding to or clearing this collection raises collection-change notifications, which lets
	/// views over it pick up a rebuilt list.
	/// </summary>
	public class RegisterItemList : ObservableCollection<RegisterItem>
	{
		public RegisterItemList() : base() { }
	}
}
