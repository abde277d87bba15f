using System;
using System.Collections.Generic;
using System.Linq;
using A;
using DataAccessDB;
using DataProviderSage;

namespace DataPipe;

/// <summary>
/// Brings the package's charts into the batch: the client's charts with the SageIds of the chart
/// list are archived, and each chart of the list comes in new, with its category titles and
/// categories, and with the nominal codes that fall in its categories. Changes are queued on the
/// context; the caller saves.
/// </summary>
public class ChartImporter
{
    private readonly OdbcStageLoader dataLoader;
    private readonly CoreDataModel dataContext;
    private readonly Import currentImport;
    private readonly Dictionary<string, string> nominalNames;

    public ChartImporter(OdbcStageLoader dataLoader, CoreDataModel dataContext, Import currentImport, Dictionary<string, string> nominalNames)
    {
        this.dataLoader = dataLoader;
        this.dataContext = dataContext;
        this.currentImport = currentImport;
        this.nominalNames = nominalNames;
    }

    /// <summary>
    /// J is the number of nominal codes mapped into the new charts.
    /// </summary>
    public ImportCounts ImportCharts()
    {
        var result = new ImportCounts();
        var client = currentImport.Client;
        new ChartArchiver(client).Archive(dataLoader.ChartList.ToList());
        foreach (var chartRow in dataLoader.ChartList)
        {
            var chart = new Chart { SageId = chartRow.SERIAL, Name = chartRow.NAME, CreatedDate = DateTime.Now };
            foreach (var titleRow in dataLoader.CategoryTitles.Where(title => title.CHARTID == chartRow.SERIAL))
            {
                var categoryTitle = new CategoryTitle { Category = titleRow.CATEGORY, Title = titleRow.TITLE };
                chart.CategoryTitles.Add(categoryTitle);
                foreach (var categoryRow in dataLoader.Categories.Where(category => category.CHARTID == chartRow.SERIAL && category.CATEGORY == titleRow.CATEGORY))
                {
                    categoryTitle.Categories.Add(new Category { Name = categoryRow.MNEMONIC, Low = categoryRow.CATLOW, High = categoryRow.CATHIGH, CreatedDate = DateTime.Now });
                }
            }
            currentImport.Charts.Add(chart);
            chart.Client = client;
            new ChartNominalCodeMapper(dataContext, currentImport, nominalNames).AddNominalCodes(chart);
            result.J += chart.ChartNominalCodes.Count;
        }
        return result;
    }
}
