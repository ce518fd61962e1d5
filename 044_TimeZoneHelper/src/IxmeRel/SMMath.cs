/*
 * Integer arithmetic helpers in two styles. DivMod, Div and Mod give floored division: the
 * quotient rounds toward negative infinity and the remainder takes the divisor's sign. Quo, Rem
 * and QuoRem give C#'s own truncated division. ModAdj builds on Mod and Adj to return a value in
 * 1..x2 instead of 0..x2-1.
 */
namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	internal class SMMath
	{
		private SMMath()
		{}

		public static int Adj(int x1, int x2)
		{
			// A zero maps to x2, so ModAdj(12, 12) gives 12 instead of 0, while ModAdj(13, 12)
			// gives 1.
			if (x1 == 0)
			{
				return x2;
			}

			return x1;
		}

		public static int Div(int x1, int x2)
		{
			int m;
			return DivMod(x1, x2, out m);
		}

		public static long Div(long x1, long x2)
		{
			long m;
			return DivMod(x1, x2, out m);
		}
		
		public static int DivMod(int x1, int x2, out int m)
		{
			int d;
		
			d = x1/x2;
			m = x1%x2;

			// C# truncates toward zero, so when the signs differ and a remainder is left, the
			// quotient steps down one and the remainder moves by x2. DivMod(-7, 2): -3 and -1
			// become -4 and 1.
			if (Sig(x1)*Sig(x2)<0 && m!=0) 
			{
				d = d-1; m = m+x2;
			}

			return d;
		}


		public static long DivMod(long x1, long x2, out long m)
		{
			long d;
		
			d = x1/x2;
			m = x1%x2;

			if (Sig(x1)*Sig(x2)<0 && m!=0) 
			{
				d = d-1; m = m+x2;
			}

			return d;
		}

		public static int Mod(int x1, int x2)
		{
			int m;
			DivMod(x1, x2, out m);
			return m;
		}

		public static long Mod(long x1, long x2)
		{
			long m;
			DivMod(x1, x2, out m);
			return m;
		}
		
		public static int ModAdj(int x1, int x2)
		{
			return Adj(Mod(x1, x2), x2);
		}

		public static decimal Quo(decimal x1, decimal x2)
		{
			return x1/x2;
		}

		public static int Quo(int x1, int x2)
		{
			return x1/x2;
		}

		public static long Quo(long x1, long x2)
		{
			return x1/x2;
		}

		public static decimal QuoRem(decimal x1, decimal x2, out decimal r)
		{
			r = x1%x2;
			return x1/x2;
		}

		public static int QuoRem(int x1, int x2, out int r)
		{
			r = x1%x2;
			return x1/x2;
		}

		public static long QuoRem(long x1, long x2, out long r)
		{
			r = x1%x2;
			return x1/x2;
		}

		public static decimal Rem(decimal x1, decimal x2)
		{
			return x1%x2;
		}

		public static int Rem(int x1, int x2)
		{
			// The remainder takes the sign of x1, so Rem(-7, 2) is -1.
			return x1%x2;
		}

		public static long Rem(long x1, long x2)
		{
			return x1%x2;
		}

		public static int Sig(int x)
		{
			if (x < 0) return -1;
			if (x == 0) return 0;
			return 1;
		}
		
		public static int Sig(long x)
		{
			if (x < 0) return -1;
			if (x == 0) return 0;
			return 1;
		}		
	}
}
