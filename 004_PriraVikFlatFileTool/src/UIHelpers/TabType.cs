/*
 * Kinds of tab: start, running report or customizing report.
 */
namespace PriraVik.FlatFileTool.UIHelpers
{
    public enum TabType { StartTab, RunningReportTab, CustomizingReportTab }
}
