/*
 * Declares the wizard-settings types so that serializers that name them can resolve them. Every
 * class and enum here is declared empty. WizardSettingsManager.DeSerialize turns an XML string
 * into a WizardSettings. The namespaces below sort the other types by area: web page, page
 * layouts, consolidation, input, engine, chart, types, validation and export.
 */
using System.IO;
using System.Xml.Serialization;

// The wizard settings of an application, as the calculation server sends them. The types below
// are named by ISpreadsheetService's known types; their content is not read by this project.
namespace WizardSettingsTypes
{
    public class WizardSettings { }

    public static class WizardSettingsManager
    {
        /// <summary>
        /// The XML must have a WizardSettings root element with no namespace. Malformed XML or any
        /// other root makes XmlSerializer throw InvalidOperationException, and a null string makes
        /// StringReader throw ArgumentNullException.
        /// </summary>
        public static WizardSettings DeSerialize(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                // Because the class has no members, XmlSerializer ignores any child elements, so
                // the result is always an empty object.
                return (WizardSettings)new XmlSerializer(typeof(WizardSettings)).Deserialize(reader);
            }
        }
    }
}

namespace WizardSettingsTypes.WebPage
{
    public class Table { }
    public class Tables { }
    public class Borders { }
    public class Line { }
    public class Labels { }
    public class Label { }
    public class CSSClass { }
    public class FontStyles { }
    public class Rectangles { }
    public class ColoredRectangle { }
    public class ColoredCell { }
    public class Stripe { }
    public class WizardControls { }
    public class Comment { }
    public class CustomButton { }
    public class CustomFormula { }
    public class DBGetLabel { }
    public class DBOpenLabel { }
    public class ExternalLink { }
    public class WizardPivotTable { }
}

namespace WizardSettingsTypes.PageLayouts
{
    public class PageLayout { }
    public class PageLayouts
    {
        /// <summary>
        /// An enum with no members still defaults to 0, but XmlSerializer cannot read any named
        /// value into it.
        /// </summary>
        public enum CommentOptions { }
    }
    public class StringStringPair { }
    public class StringBoolPair { }
    public class StringCustomButtonActionsPair { }
    public class PageControl { }
    public enum PageControlTypes { }
    public enum AnchorTypes { }
    public class AnchorRange { }
    public enum HyperlinksOpenType { }
    public class CustomScript { }
    public class StringListIntPair { }
    public class StringPointPair { }
    public class StringSizePair { }
    public class StringExportRangesPair { }
}

namespace WizardSettingsTypes.Consolidation
{
    public class Consolidation { }
    public class Field { }
}

namespace WizardSettingsTypes.Input
{
    public class CustomButtonActions { }
    public class FormControl
    {
        public enum FormControlTypes { }
        public enum ListBoxSelectionTypes { }
    }
    public class Grid { }
    public class InputCell
    {
        public enum TextFormatType { }
    }
    public class PageInputCells { }
    public class InputCells { }
    public class SavingCells { }
    public class SavingCell { }
    public class MergedSavingCells { }
    public class MergedSavingCell { }
}

namespace WizardSettingsTypes.Engine
{
    public class PivotField { }
    public class PivotItem { }
    public enum PivotFieldTypes { }
}

namespace WizardSettingsTypes.Chart
{
    public class Chart { }
    public class DataLabels { }
}

namespace WizardSettingsTypes.Types
{
    public class Image
    {
        public enum ImageFormatType { }
    }
    public class Map { }
}

namespace WizardSettingsTypes.Validation
{
    public class Validation { }
    public enum XlDVAlertStyle { }
    public enum XlDVOperator { }
    public enum XlDVType { }
}

namespace WizardSettingsTypes.Export
{
    public class PageExportRanges { }
    public class ExportRanges { }
    public class ExportRange { }
    public enum PageOrientations { }
    public enum PageSizes { }
    public enum ExportTypes { }
}
