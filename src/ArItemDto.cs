using System;
using System.Collections.Generic;

namespace PelsaRo.Labels;

/// <summary>
/// Item as returned by the items endpoint. Name, Sku and UnitPrice are the fields a label is
/// printed from.
/// </summary>
public class ArItemDto : ArSyncObjectDto
{
    /// <summary>
    ///     Merchant Type if known not a QB value
    ///     -Should be used to store inventory or non inventory think this could be derived from Item.TrackQtyOnHand==true
    /// </summary>
    public string ItemCategoryType { get; set; }

    public string Name { get; set; }

    public DateTime InvStartDateTime { get; set; }

    public string Type { get; set; }
    /// <summary>
    /// Decimal, so fractional quantities are allowed.
    /// </summary>
    public decimal QtyOnHand { get; set; }

    /// <summary>
    /// May be null or empty. Labels then fall back to Name as the barcode value.
    /// </summary>
    public string Sku { get; set; }

    public bool SalesTaxIncluded { get; set; }

    public bool TrackQtyOnHand { get; set; }

    public string SalesTaxCodeRefName { get; set; }
    public string SalesTaxCodeRefValue { get; set; }

    public string ClassRefName { get; set; }
    public string ClassRefValue { get; set; }

    public string Source { get; set; }

    public bool PurchaseTaxIncluded { get; set; }

    public string Description { get; set; }

    /// <summary>
    ///     If this item is a sub item
    /// </summary>
    public bool SubItem { get; set; }

    /// <summary>
    ///     Is this item taxable or not
    /// </summary>
    public bool Taxable { get; set; }

    public decimal ReorderPoint { get; set; }
    public string PurchaseDesc { get; set; }

    public string PrefVendorRefName { get; set; }

    public string PurchaseTaxCodeRefName { get; set; }
    public string PurchaseTaxCodeRefValue { get; set; }

    public decimal PurchaseCost { get; set; }

    /// <summary>
    ///     Category that this item belongs to
    /// </summary>
    public string CategoryId { get; set; }

    public string AssetAccountId { get; set; }
    public string ExpenseAccountId { get; set; }
    public string IncomeAccountId { get; set; }

    /// <summary>
    /// Printed with the "C" format, so the current culture's currency symbol and rounding apply.
    /// </summary>
    public decimal UnitPrice { get; set; }

    public string FullyQualifiedName { get; set; }

    /// <summary>
    ///     The depth level in the hierarchy (if SubItem=1)
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    ///     Taxable or not taxable
    /// </summary>
    public string TaxClassificationId { get; set; }

    /// <summary>
    /// Initialised to an empty list, so it is never null unless the JSON sets it to null.
    /// </summary>
    public List<ArItemSearchableFieldDto> SearchableFields { get; set; } = new();

    public bool IsQuickPick { get; set; }
}

/// <summary>
/// Category record. ParentRefValue links a sub-category to its parent when SubItem is true.
/// </summary>
public class ArCategoryDto : ArSyncObjectDto
{
    public string Name { get; set; }

    /// <summary>
    ///     Merchant Type if known not a QB value
    ///     -Should be used to store inventory or non inventory think this could be derived from Item.TrackQtyOnHand==true
    /// </summary>
    public string ItemCategoryType { get; set; }

    public ArItemTypeEnum Type { get; set; }

    public string ParentRefName { get; set; }

    public string ParentRefValue { get; set; }

    /// <summary>
    ///     If this item is a sub category
    /// </summary>
    public bool SubItem { get; set; }
}

/// <summary>
/// One searchable value for an item; FieldType says what kind of value it is.
/// </summary>
public class ArItemSearchableFieldDto : ArSyncObjectDto
{
    public string SearchValue { get; set; } = string.Empty;
    public SearchableFieldTypeEnum FieldType { get; set; }
}
