/*
 * Computes all three series once, in the constructor, from a single ChartValues snapshot, and
 * nothing is recomputed later. The running balance opens at the before-interval profit, less the
 * previous-year reserve movement and any adjustment flagged before the first interval. The
 * exchange-rate series is a separate running sum, returned by GetCurePeriodDiff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;

namespace SpreadSheetReport.Beans {
  /// <summary>
  /// Builds three per-interval running series from ChartValues: previous-year adjustment, profit-and-loss
  /// account and cumulative exchange-rate difference. Each line gets one value per entry of
  /// ProfitLossFromPandL.
  /// </summary>
  public class ProfitLossLinePreviousYear {
    /// <summary>
    /// Holds the cumulative spot-versus-average exchange-rate difference and is exposed only
    /// through GetCurePeriodDiff.
    /// </summary>
    private readonly ProfitLossLine _ProfitLossLinePreviousYear;

    public ProfitLossLinePreviousYear(ChartValues p) {
      PreviousYearAdjustment = new ProfitLossLine {
        Category = new BeanCategory("f960985c-b7b6-487e-8222-084ffeed3c64", "INCOMESTATEMENT",
            Array.Empty<string>(), "PREVIOUSYEARADJUSTMENTSECTION")
      };

      PandLAccount = new ProfitLossLine {
        Category = new BeanCategory("1e5674eb-945c-4cc3-8b30-3f38e466e5ed", "INCOMESTATEMENT",
            Array.Empty<string>(), "PREVIOUSYEARADJUSTMENTSECTION")
      };

      _ProfitLossLinePreviousYear = new ProfitLossLine {
        Category = new BeanCategory("f960985c-b7b6-487e-8222-084ffeed3c64", "INCOMESTATEMENT",
            Array.Empty<string>(), "PREVIOUSYEARADJUSTMENTSECTION")
      };

      // Zero unless ChartValues flags an adjustment before the first interval, so the opening balance then
      // subtracts nothing extra.
      decimal previousYearAdjustmentTotal = 0;

      BeforeIntervalProfitAndLoss = p.BeforeIntervalProfitLoss;


      if (p.PreviousYearAdjustmentWasSetForBeforeInterval) {
        previousYearAdjustmentTotal = p.XB;
      }

      decimal pandL = p.BeforeIntervalProfitLoss.Sum() - p.ReserveMovementPreviousYear.Sum() -
                      previousYearAdjustmentTotal;


      decimal diffinide = 0;

      // Every per-interval list of p is indexed by i, so each one needs at least as many entries
      // as ProfitLossFromPandL.
      for (var i = 0; i < p.ProfitLossFromPandL.Count(); i++) {
        pandL += p.ProfitLossFromPandL[i];
        if (p.ReserveMovementSet[i]) {
          if (p.ReserveMovement[i] != 0) {
            // Only the change in adjustment since the last recorded one is removed. For example,
            // with pandL at 95, a movement of 3, an adjustment of 2 and a previous total of 0,
            // pandL becomes 95 − 5 = 90 and the total becomes 2.
            pandL -= p.ReserveMovement[i] + p.PreviousYearAdjustment[i] - previousYearAdjustmentTotal;
            previousYearAdjustmentTotal = p.PreviousYearAdjustment[i];
          }
        }


        PreviousYearAdjustment.Add(previousYearAdjustmentTotal);
        PandLAccount.Add(pandL);

        diffinide += p.FxRateDifferenceSpotVsAverage[i];

        _ProfitLossLinePreviousYear.Add(diffinide);
      }
    }

    public List<decimal> BeforeIntervalProfitAndLoss { get; set; }

    public ProfitLossLine PandLAccount { get; set; }

    public ProfitLossLine PreviousYearAdjustment { get; set; }

    /// <summary>
    /// Returns the stored list itself when it has entries, otherwise a new empty list, so callers
    /// never get null.
    /// </summary>
    public List<decimal> GetPrevAccountedProfit() {
      if (BeforeIntervalProfitAndLoss != null) {
        if (BeforeIntervalProfitAndLoss.Any()) {
          return BeforeIntervalProfitAndLoss;
        }
      }

      return new List<decimal>();
    }

    public ProfitLossLine GetCurePeriodDiff() {
      return _ProfitLossLinePreviousYear;
    }
  }
}
