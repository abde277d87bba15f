/*
 * Evaluates spreadsheet statistical functions as formula tokens: binomial, negative binomial and
 * hypergeometric distributions, gamma-function helpers, an inverse incomplete gamma solver, a
 * chi-square term and kurtosis. Each Evaluate pulls its arguments from the token list starting
 * with the last one, converts and range-checks each in turn, and returns the first error value it
 * meets. The discrete distributions use direct combination formulas for small inputs. Past 100
 * trials or population they switch to fx2, which builds terms relative to the mode by ratios and
 * then normalizes. TKurtToken reads the same arguments three times, restoring a saved token-list
 * position between passes.
 */
using System;

namespace FlexCel.Core
{
	internal sealed class TBinomDistToken: TStatDistToken
	{
		internal TBinomDistToken(Ptg aId, TFunctionParams aFuncData)
			: base(4, aId, aFuncData)
		{
		}

		#region Private Methods
		/// <summary>
		/// Returns the binomial probability of exactly x successes (or of at most x when
		/// Cumulative) without computing large combinations. The term at the mode is fixed at 1 and
		/// its neighbours are built from ratios of consecutive terms. Result sums all relative
		/// terms and SumX sums the wanted ones, so their quotient is the true probability.
		/// </summary>
		internal static double fx2(int x, int n, double p, bool Cumulative)
		{
			double Result = 0;
			double SumX = 0;
			double Epsilon = Double.Epsilon;

			//   Calculate binomial distribution coefficients using recursion forwards
			//   from point of mode

			int k = (int)(n * p);
			Result += 1.0;
			if (k == x)
				SumX += 1.0;
			if (Cumulative && k < x)
				SumX += 1.0;

			double CFactor = 1.0;

			bool done = false;
			int j = k + 1;
			while (!done && j <= n)
			{
				// Ratio P(j)/P(j-1) = (n-j+1)p / (j(1-p)), chained onto the previous relative term
				// held in CFactor.
				double Coeff = CFactor * (n - j + 1) * p / (j * (1 - p));
				Result += Coeff;
				if (j == x)
					SumX += Coeff;
				if (Cumulative && j < x)
					SumX += Coeff;
				// Double.Epsilon is the smallest positive double, so the walk stops only once a
				// term has underflowed to about zero.
				if (Coeff <= Epsilon)
					done = true;
				CFactor = Coeff;
				j++;
			}

			//   Calculate binomial distribution coefficients using recursion formula
			//   backwards from point of mode

			CFactor = 1.0;

			done = false;
			j = k - 1;
			while (!done && j >= 0)
			{
				// Backward ratio P(j)/P(j+1) = (j+1)(1-p) / ((n-j)p), mirroring the forward walk.
				double Coeff = CFactor * (j + 1) * (1 - p) / ((n - j) * p);
				Result += Coeff;
				if (j == x)
					SumX += Coeff;
				if (Cumulative && j < x)
					SumX += Coeff;
				if (Coeff <= Epsilon)
					done = true;
				CFactor = Coeff;
				j--;
			}

			// For n=4, p=0.5 the relative terms are 1/6, 2/3, 1, 2/3, 1/6 with sum 8/3; for x=2
			// this gives 1/(8/3) = 0.375, which equals 6/16.
			return SumX / Result;
		}

		/// <summary>
		/// Direct binomial term C(n,x) p^x (1-p)^(n-x), used only for 100 trials or fewer.
		/// </summary>
		private static double fx(int x, int n, double p)
		{
			return TCombinToken.Combin(n, x) * Math.Pow(p, x) * Math.Pow(1 - p, n - x);
		}
		#endregion

		#region Overrides
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Arguments are read last-first: cumulative flag, probability, trials, then number of
			// successes.
			bool boolCumulative; 
			object oCumulative = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oCumulative is TFlxFormulaErrorValue) return oCumulative;
			if (!TBaseParsedToken.ExtToBool(oCumulative, out boolCumulative))
				return TFlxFormulaErrorValue.ErrValue;

			double probability;
			object op = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (op is TFlxFormulaErrorValue) return op;
			if (!TBaseParsedToken.ExtToDouble(op, out probability, wi.Dates1904))
				return TFlxFormulaErrorValue.ErrValue;

			if (probability < 0 || probability > 1)
				return TFlxFormulaErrorValue.ErrNum;

			int trials;
			object oprobabilityS = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oprobabilityS is TFlxFormulaErrorValue) return oprobabilityS;
			TFlxFormulaErrorValue errToken;
			if (!TBaseParsedToken.GetInt(oprobabilityS, out trials, out errToken))
				return errToken;

			if (trials < 1)
				return TFlxFormulaErrorValue.ErrNum;

			int number_s;
			object onumber_s = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (onumber_s is TFlxFormulaErrorValue) return onumber_s;
			if (!TBaseParsedToken.GetInt(onumber_s, out number_s, out errToken))
				return errToken;

			if (number_s < 0 || number_s > trials)
				return TFlxFormulaErrorValue.ErrNum;

			// Above 100 trials, the ratio method in fx2 is used instead of the combination
			// formula.
			if (trials > 100)
				return fx2(number_s, trials, probability, boolCumulative);

			// The cumulative result sums the direct terms for 0 through number_s, so it costs
			// number_s+1 calls to fx.
			if (boolCumulative)
			{
				double sum = 0;
				for (int i = 0; i <= number_s; i++)
				{
					sum += fx(i, trials, probability);
				}
				return sum;
			}
			return fx(number_s, trials, probability);
		}

		#endregion
	}

	internal sealed class TNegBinomDistToken: TStatDistToken
	{
		internal TNegBinomDistToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(aArgCount, aId, aFuncData)
		{
		}

		#region Private Methods

		/// <summary>
		/// Probability of x failures before the n-th success: C(x+n-1, n-1) p^n (1-p)^x.
		/// </summary>
		private static double fx(int x, int n, double p)
		{
			return checked(TCombinToken.Combin(x + n - 1, n - 1) * Math.Pow(p, n) * Math.Pow(1 - p, x));
		}

		#endregion

		#region Overrides
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			double probability;
			object op = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (op is TFlxFormulaErrorValue) return op;
			if (!TBaseParsedToken.ExtToDouble(op, out probability, wi.Dates1904))
				return TFlxFormulaErrorValue.ErrValue;

			if (probability < 0 || probability > 1)
				return TFlxFormulaErrorValue.ErrNum;

			int number_s;
			object onumber_s = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (onumber_s is TFlxFormulaErrorValue) return onumber_s;
			TFlxFormulaErrorValue errToken;
			if (!TBaseParsedToken.GetInt(onumber_s, out number_s, out errToken))
				return errToken;

			if (number_s < 1)
				return TFlxFormulaErrorValue.ErrNum;

			int number_f;
			object onumber_f = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (onumber_f is TFlxFormulaErrorValue) return onumber_f;
			if (!TBaseParsedToken.GetInt(onumber_f, out number_f, out errToken))
				return errToken;

			if (number_f < 0)
				return TFlxFormulaErrorValue.ErrNum;

			// When the combination would cover more than 100 items, calls the binomial fx2 with
			// number_s-1 successes among number_f+number_s-1 trials and the cumulative flag set,
			// then multiplies the result by probability.
			if (number_f + number_s - 1 > 100)
				return TBinomDistToken.fx2(number_s - 1, number_f + number_s - 1, probability, true) * probability;

			return fx(number_f, number_s, probability);
		}
		#endregion
	}

	internal sealed class THypGeomDistToken: TStatDistToken
	{
		internal THypGeomDistToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(aArgCount, aId, aFuncData)
		{
		}

		#region Private Methods
		/// <summary>
		/// Hypergeometric probability of x hits in a sample of n drawn from NN items of which MM
		/// are hits. It builds terms from the mode outward the same way the binomial fx2 does and
		/// normalizes. This routine never accumulates a cumulative sum.
		/// </summary>
		internal static double fx2(int x, int n, int MM, int NN)
		{
			double Result = 0;
			double SumX = 0;
			double Epsilon = Double.Epsilon;

			//   Calculate distribution coefficients using recursion forwards
			//   from point of mode

			int k = checked(MM * n) / NN;
			Result += 1.0;
			if (k == x)
				SumX += 1.0;

			double CFactor = 1.0;

			bool done = false;
			int j = k + 1;
			while (!done && j <= MM)
			{
				// Ratio P(j)/P(j-1) = (n-j+1)(MM-j+1) / (j(NN-n-MM+j)); the forward walk cannot
				// pass MM hits.
				double Coeff = CFactor * (n - j + 1) * (MM - j + 1) / ((double)j * (NN - n - MM + j));
				Result += Coeff;
				if (j == x)
					SumX += Coeff;
				if (Coeff <= Epsilon)
					done = true;
				CFactor = Coeff;
				j++;
			}

			//   Calculate distribution coefficients using recursion backwards
			//   from point of mode

			CFactor = 1.0;

			done = false;
			j = k - 1;
			while (!done && j >= 0)
			{
				double Coeff = CFactor * (j + 1) * (NN - n - MM + j + 1) / ((double)(n - j) * (MM - j));
				Result += Coeff;
				if (j == x)
					SumX += Coeff;
				if (Coeff <= Epsilon)
					done = true;
				CFactor = Coeff;
				j--;
			}
			return SumX / Result;
		}

		/// <summary>
		/// Direct form C(M,x)C(NN-M,n-x)/C(NN,n); for NN=10, M=4, n=3, x=1 it gives 4*15/120 = 0.5.
		/// </summary>
		private static double fx(int x, int n, int M, int NN)
		{
			return (TCombinToken.Combin(M, x) * TCombinToken.Combin(NN - M, n - x)) / TCombinToken.Combin(NN, n);
		}
		#endregion

		#region Overrides
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int NN;
			object oNN = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNN is TFlxFormulaErrorValue) return oNN;
			TFlxFormulaErrorValue errToken;
			if (!TBaseParsedToken.GetInt(oNN, out NN, out errToken))
				return errToken;
			if (NN < 1)
				return TFlxFormulaErrorValue.ErrNum;

			int M;
			object oM = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oM is TFlxFormulaErrorValue) return oM;
			if (!TBaseParsedToken.GetInt(oM, out M, out errToken))
				return errToken;
			if (M < 0 || M > NN)
				return TFlxFormulaErrorValue.ErrNum;

			int n;
			object on = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (on is TFlxFormulaErrorValue) return on;
			if (!TBaseParsedToken.GetInt(on, out n, out errToken))
				return errToken;
			if (n < 0 || n > NN)
				return TFlxFormulaErrorValue.ErrNum;

			int x;
			object ox = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (ox is TFlxFormulaErrorValue) return ox;
			if (!TBaseParsedToken.GetInt(ox, out x, out errToken))
				return errToken;

			// x must lie between max(0, n-NN+M) and min(n, M); outside that range the probability
			// is impossible and #NUM! is returned.
			if (x < Math.Max(0, n - NN + M) || x > Math.Min(n, M))
				return TFlxFormulaErrorValue.ErrNum;

			// Only a population over 100 switches to the ratio method.
			if (NN > 100)
				return fx2(x, n, M, NN);
			return fx(x, n, M, NN);
		}
		#endregion
	}

	internal sealed class TGammaDistToken: TStatDistToken
	{
		internal TGammaDistToken(Ptg aId, TFunctionParams aFuncData)
			: base(-1, aId, aFuncData)
		{
		}

		#region Private MAth
		/// <summary>
		/// Gamma function. For |x| above 33 it uses Stirling, with a reflection step for negative
		/// x. Otherwise it moves x into [2,3) with the recurrence G(x+1) = x G(x), collecting the
		/// factors in z, and applies a rational approximation there. Non-positive integers return
		/// MaxValue.
		/// </summary>
		internal static double Gamma(double x)
		{
			double[] p = new double[]
			{
				1.60119522476751861407E-4,
				1.19135147006586384913E-3,
				1.04213797561761569935E-2,
				4.76367800457137231464E-2,
				2.07448227648435975150E-1,
				4.94214826801497100753E-1,
				9.99999999999999996796E-1
			};

			double[] q = new double[]
			{
				-2.31581873324120129819E-5,
				5.39605580493303397842E-4,
				-4.45641913851797240494E-3,
				1.18139785222060435552E-2,
				3.58236398605498653373E-2,
				-2.34591795718243348568E-1,
				7.14304917030273074085E-2,
				1.00000000000000000320E0
			};

			double q_abs = Math.Abs(x);

			if (q_abs > 33.0)
			{
				// Negative large x goes through reflection using sin(pi*frac); a zero sine means a
				// pole and returns MaxValue.
				if (x < 0.0)
				{
					double p1 = Math.Floor(q_abs);
					if (p1 == q_abs)
						return MaxValue;

					double value = q_abs - p1;
					if (value > 0.5)
					{
						p1 += 1.0;
						value = q_abs - p1;
					}
					value = q_abs * Math.Sin(Math.PI * value);
					if (value == 0)
						return MaxValue;

					value = Math.Abs(value);
					value = Math.PI / (value * Stirling(q_abs));
					return -value;
				}
				else
				{
					return Stirling(x);
				}
			}

			// For x=4.5 this loop gives x=2.5, z=3.5*2.5=8.75, so the result is 8.75 times the
			// approximation at 2.5.
			double z = 1.0;
			while (x >= 3.0)
			{
				x -= 1.0;
				z *= x;
			}
			while (x < 0.0)
			{
				if (x == 0.0)
				{
					return MaxValue;
				}
				// Very close to zero the recurrence would divide by nearly nothing, so a
				// first-order closed form is returned directly.
				if (x > -1.0E-9)
				{
					return (z / ((1.0 + 0.5772156649015329 * x) * x));
				}
				z /= x;
				x += 1.0;
			}
			while (x < 2.0)
			{
				if (x == 0.0)
				{
					return MaxValue;
				}
				if (x < 1.0e-9)
				{
					return (z / ((1.0 + 0.5772156649015329 * x) * x));
				}
				z /= x;
				x += 1.0;
			}
			if ((x == 2.0) || (x == 3.0))
				return z;

			// x is now in (2,3); the ratio of the two polynomials in x-2 is scaled by z.
			x -= 2.0;
			double p2 = eval_polR(p, x);
			q_abs = eval_polR(q, x);
			return z * p2 / q_abs;
		}

		/// <summary>
		/// Stirling approximation for large x. A polynomial in 1/x corrects the result, and the
		/// exponential is divided out of the power.
		/// </summary>
		private static double Stirling(double x)
		{
			const double
				w0 = 4.1666666666666666667E-2,
				w1 = -2.7777777777658959776E-3,
				w2 = 7.9365078265556242256E-4,
				w3 = -5.9518763199937315369E-4,
				w4 = 8.4171300098729826794E-4;

			double[] w = new double[]
			{
				w4, w3, w2, w1, w0,
			};

			double value = 1.0 / x;
			double w_core = Math.Exp(x);
			value = 1.0 + value * eval_polR(w, value);

			// For large x, x^(x-0.5) alone would overflow, so it is split into two equal
			// half-powers with the exponential divided in between.
			if (x > 143.01608)
			{
				double z = Math.Pow(x, 0.5 * x - 0.25);
				w_core = z * (z / w_core);
			}
			else
			{
				w_core = Math.Pow(x, x - 0.5) / w_core;
			}
			w_core = SQT2PI * w_core * value;
			return w_core;
		}

		/// <summary>
		/// Regularized lower incomplete gamma by power series. It returns 0 when either argument is
		/// not positive.
		/// </summary>
		internal static double IncGamma(double a, double x)
		{
			if (x <= 0 || a <= 0)
				return 0.0;

			// The series converges slowly here, so the complement is taken from IncGammaC. That
			// function accepts x>1 and x>a without handing back, so the recursion is at most one
			// level deep.
			if (x > 1.0 && x > a)
				return 1.0 - IncGammaC(a, x);

			// x^a e^-x / Gamma(a) is formed in log space to avoid overflow for large a or x.
			double ax = a * Math.Log(x) - x - LogGamma(a);
			ax = Math.Exp(ax);

			double r = a;
			double c = 1.0;
			double ans = 1.0;

			double Mp = MachinePrecision();
			// Series terms are added until the last term is below MachinePrecision relative to the
			// sum.
			do
			{
				r += 1.0;
				c *= x / r;
				ans += c;
			}
			while (c / ans > Mp);

			return (ans * ax / a);
		}

		/// <summary>
		/// Regularized upper incomplete gamma by continued fraction. It returns 1 for non-positive
		/// arguments and passes small x (x&lt;1 or x&lt;a) to IncGamma.
		/// </summary>
		public static double IncGammaC(double a, double x)
		{
			if (x <= 0 || a <= 0)
				return 1.0;

			if (x < 1.0 || x < a)
				return 1.0 - IncGamma(a, x);

			double ax = a * Math.Log(x) - x - LogGamma(a);
			ax = Math.Exp(ax);

			double y = 1.0 - a;
			double z = x + y + 1.0;
			double c = 0.0;
			double pk = 1.0;
			double qk = x;
			double pkm1 = x + 1.0;
			double qkm1 = z * x;

			double ans = pkm1 / qkm1;
			double t;
			double Mp = MachinePrecision();

			do
			{
				c += 1.0;
				y += 1.0;
				z += 2.0;
				double yc = y * c;
				double pkm2 = pkm1 * z - pk * yc;
				double qkm2 = qkm1 * z - qk * yc;


				// A zero denominator leaves ans unchanged and forces t=1, so the loop continues
				// instead of dividing by zero.
				if (qkm2 != 0)
				{
					double r = pkm2 / qkm2;
					t = Math.Abs((ans - r) / r);
					ans = r;
				}
				else
				{
					t = 1.0;
				}

				pk = pkm1;
				pkm1 = pkm2;
				qk = qkm1;
				qkm1 = qkm2;

				// Numerators and denominators grow quickly; scaling all four by BIGINV keeps their
				// ratio and prevents overflow.
				if (Math.Abs(pkm2) > BIG)
				{
					pk *= BIGINV;
					pkm1 *= BIGINV;
					qk *= BIGINV;
					qkm1 *= BIGINV;
				}
			}
			while (t > Mp);

			return ans * ax;
		}

		// logarithm of gamma function
		public static double LogGamma(double x)
		{
			double[] a = new double[]
			{
				7.87311395793093628397E-4,
				-2.29549961613378126380E-4,
				-2.68132617805781232825E-3,
				3.47222221605458667310E-3,
				8.33333333333482257126E-2,
			};
			double[] b = new double[]
			{
				-3.5555455264897556826E-6,
				3.8243266738346447545E-5,
				-4.0017881486082290338E-4,
				-2.5966430240535637978E-4,
				1.2262248975101699468E-2,
				2.7102113424495318363E-2,
			};
			double[] c = new double[]
			{
				-5.6650127226766866715E-4,
				3.3234488180842056488E-3,
				-1.6637582522236221093E-2,
				8.3209870969289871180E-2
			};

			// Below -34 the reflection formula is used: log(pi) minus log|q sin(pi z)| minus
			// LogGamma(-x).
			if (x < -34.0)
			{
				double q1 = -x;
				double w = LogGamma(q1);
				double p = Math.Floor(q1);

				if (p == q1)
					return MaxValue;

				double z = q1 - p;
				if (z > 0.5)
				{
					p += 1.0;
					z = p - q1;
				}
				z = q1 * Math.Sin(Math.PI * z);

				if (z == 0)
					return MaxValue;

				z = Math.Log(Math.PI) - Math.Log(z) - w;
				return z;
			}

			// Between -34 and 13, x is shifted into [2,3) by recurrence. Negative x can make z
			// negative, so its absolute value is taken before the log.
			if (x < 13.0)
			{
				double z = 1.0;
				while (x >= 3.0)
				{
					x -= 1.0;
					z *= x;
				}

				while (x < 2.0)
				{
					z /= x;
					// Reaching x=0 makes z infinite; that infinity is returned as the result.
					if (Double.IsInfinity(z))
						return z;
					x += 1.0;
				}
				if (z < 0)
					z = -z;
				if (x == 2.0) return Math.Log(z);

				x -= 2.0;
				double p = x * eval_polR(b, x) / eval_polR1(c, x);
				return Math.Log(z) + p;
			}

			// From 13 upward the asymptotic series is used. Beyond 1e8 the correction terms are
			// too small to matter and are skipped.
			double q2 = (x - 0.5) * Math.Log(x) - x + Math.Log(Math.Sqrt(2 * Math.PI));
			if (x > 1.0E8)
				return q2;

			double z2 = 1.0 / (x * x);
			if (x >= 1000.0)
			{
				q2 += ((7.9365079365079365079365e-4 * z2 - 2.7777777777777777777778e-3) * z2 + 0.0833333333333333333333) / x;
			}
			else
			{
				q2 += eval_polR(a, z2) / x;
			}

			return q2;
		}
		#endregion
	}

	internal sealed class TGammaInvToken: TStatDistToken
	{
		internal TGammaInvToken(Ptg aId, TFunctionParams aFuncData)
			: base(3, aId, aFuncData)
		{
		}

		#region Private
		/// <summary>
		/// Finds x with IncGamma(a, x/Beta) = y0. It uses up to 20 Newton steps kept inside a
		/// bracket [x0,x1] and falls back to bisection. It returns -1 when it cannot converge or
		/// when the probability leaves the range seen so far.
		/// </summary>
		internal static double IncGammaInv(double a, double y0, double Beta)
		{
			double x0 = 0;
			double x1 = Double.MaxValue;
			double yl = -1;
			double yh = 1;
			double EpsStarDivide = MachinePrecision();
			const double EpsPDivide = 1E-5;

			// Starting guess is a cube formula in a and CalcZ(y0), scaled by Beta.
			double yp = 1.0 / (9.0 * a);
			double d = 1.0 - yp - CalcZ(y0) * Math.Sqrt(yp);
			double  x = a * d * d * d * Beta;

			double lgmma = TGammaDistToken.LogGamma(a);
			for (int pCnt = 0; pCnt < 20; pCnt++)
			{
				// A guess outside the bracket is replaced by the midpoint. While x1 is still
				// unbounded, probes below y0 become the new x0, and the first probe reaching y0
				// becomes x1.
				if ((x <= x0 || x >= x1))
				{
					if (x1 == Double.MaxValue)
					{
						double NewX = Double.Epsilon;
						double NewY1 = x0 + 2;
						double NewY0 = y0 - 1;

						while (NewY0 < y0)
						{
							NewY0 = TGammaDistToken.IncGamma(a, NewY1 / Beta);
							if (NewY0 < y0)
							{
								x0 = NewY1;
								NewY1 = (1 + NewX) * NewY1;
								NewX += NewX;
							}
						}
						x1 = NewY1;
					}
					x = (x0 + x1) * 0.5;
				}

				if (x == x0 || x == x1)
					return x;

				d = TGammaDistToken.IncGamma(a, x / Beta);
				// Stops when the probability is within a relative 1e-5 of y0.
				if (Math.Abs((d - y0) / y0) < EpsPDivide)
					return x;

				// Probabilities must move monotonically between the low and high values recorded
				// so far; otherwise the search is abandoned.
				if (d < yl || d > yh)
					return -1;

				if (d < y0)
				{
					x0 = x;
					yl = d;
				}
				else
				{
					x1 = x;
					yh = d;
				}

				// yp is the log of the gamma density at x/Beta. The derivative of IncGamma(a,
				// x/Beta) with respect to x is exp(yp)/Beta, so dx below is the Newton step. When
				// yp is -5 or less the slope is too flat and the midpoint is used instead.
				yp = (a - 1) * Math.Log(x / Beta) - x / Beta - lgmma;
				if (yp > -5)
				{
					double dummy = -Math.Exp(yp);
					double dx = (d - y0) / dummy * Beta;
					if (Math.Abs(dx / x) < EpsStarDivide)
						return x;
					x += dx;
				}
				else
					x = (x0 + x1) * 0.5;
			}
			// Twenty iterations without convergence give -1.
			return -1;
		}
		#endregion
	}

	internal sealed class TChiDistToken: TStatDistToken
	{
		internal TChiDistToken(Ptg aId, TFunctionParams aFuncData)
			: base(2, aId, aFuncData)
		{
		}
	}

	internal sealed class TChiInvToken: TStatDistToken
	{
		internal TChiInvToken(Ptg aId, TFunctionParams aFuncData)
			: base(2, aId, aFuncData)
		{
		}
	}

	internal sealed class TChiTestToken: TBaseSumProductToken
	{
		internal TChiTestToken(Ptg aId, TFunctionParams aFuncData)
			: base(2, aId, aFuncData, true)
		{
		}

		protected override double DoY(double val)
		{
			return val;
		}

		/// <summary>
		/// Each pair contributes (val - ResultValue)^2 / ResultValue; for val=12, ResultValue=10
		/// that is 0.4.
		/// </summary>
		protected override double DoX(double ResultValue, double val)
		{
			return (val - ResultValue) * (val - ResultValue) / ResultValue;
		}
	}

	internal sealed class TKurtToken: TStatToken
	{
		internal TKurtToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// Three passes over the same arguments: the first gives count and mean, the second the
		/// squared deviations, and the third a TNSquaredDiffAggregate sum built from the mean and
		/// 4.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int ip = FTokenList.SavePosition();
			
			TAverageValue av = ProcessRange(FArgCount, FTokenList, wi, TAverageAggregate.Instance0, CalcState, CalcStack, true);
			if (av.HasErr) return av.Err;

			// The formula divides by count-1, count-2 and count-3, so at least four values are
			// needed.
			if (av.ValueCount <= 3) return TFlxFormulaErrorValue.ErrDiv0;
			
			double ave = av.Sum / av.ValueCount;
			double count = av.ValueCount;

			// ProcessRange consumes the argument tokens, so the saved position is restored before
			// each later pass.
			FTokenList.RestorePosition(ip);

			TAverageValue avd = ProcessRange(FArgCount, FTokenList, wi, new TSquaredDiffAggregate(ave, false), CalcState, CalcStack, false);
			if (avd.HasErr) return avd.Err;

			if (avd.ValueCount <= 3) return TFlxFormulaErrorValue.ErrDiv0;
			// A zero sum of squared deviations (all values equal) would divide by zero variance.
			if (avd.Sum == 0) return TFlxFormulaErrorValue.ErrDiv0;

			// dd is the sample variance, using an n-1 divisor.
			double dd = avd.Sum / (avd.ValueCount - 1);

			FTokenList.RestorePosition(ip);

			TAverageValue avDif = ProcessRange(FArgCount, FTokenList, wi, new TNSquaredDiffAggregate(ave, false, 4), CalcState, CalcStack, false);
			if (avDif.HasErr) return avDif.Err;
			// Sample excess kurtosis: n(n+1)/((n-1)(n-2)(n-3)) times the third-pass sum over dd
			// squared, minus 3(n-1)^2/((n-2)(n-3)).
			return (count * (count + 1) / (count - 1) / (count - 2) / (count - 3) * avDif.Sum / (dd * dd)) - (3 * (count - 1) * (count - 1) / (count - 2) / (count - 3));
		}
	}
}
