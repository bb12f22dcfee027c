/*
 * Small integer exercises written as separate methods, with no fields and so no state shared
 * between calls. Trial division does most of the work. One helper tests a number for primality and
 * feeds the prime range list. Another finds the smallest divisor and feeds the factor list, and
 * that factor list lets the perfect-number scan skip 1 and the primes before it sums divisors. The
 * other methods are self-contained loops: digit cubes, repeated-digit sums, halving a height,
 * ordering three values in place, diamond row widths, factorial sums and triangle rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class Asynchronization
{
    public static void CalcRubitRule()
    {
    }

    //------------------Calc prime between min and max-----------------------------------------------
    public static List<int> CalcPrimeAsem(int min, int max)
    {
        // Both bounds are inclusive, and a min above max gives an empty list; 10 to 20 gives 11,
        // 13, 17, 19.
        List<int> primeAssem = new List<int>();
        for (int i = min; i <= max; i++)
        {
            if (IsSingleNumPrime(i))
            {
                primeAssem.Add(i);
            }
        }
        return primeAssem;
    }

    static bool IsSingleNumPrime(int num)
    {
        // Tries every divisor from 2 to num - 1. For num below 3 no divisor is tried and true is
        // returned.
        for (int i = 2; i < num; i++)
        {
            if (num % i == 0)
            {
                return false;
            }
        }
        return true;
    }

    static int GetMinSingleNumPrime(int num)
    {
        // The first divisor found from 2 upward is prime, for example 15 gives 3. When none is
        // found, as for a prime or a num below 3, num itself comes back.
        for (int i = 2; i < num; i++)
        {
            if (num % i == 0)
            {
                return i;
            }
        }
        return num;
    }
    //--------------------------------------------------------------------------------------------------
    // 水仙花数
    public static List<int> CalcDaffodil()
    {
        List<int> daffodilAssem = new List<int>();
        for (int i = 100; i < 999; i++)
        {
            if (IsSingleNumDaffodil(i))
            {
                daffodilAssem.Add(i);
            }
        }
        return daffodilAssem;
    }

    static bool IsSingleNumDaffodil(int num)
    {
        if (num < 100 || num > 999)
        {
            return false;
        }
        // Splits the digits: 153 gives hunds 1, tens (153 - 100) / 10 = 5 and sigle 3, and 1 + 125
        // + 27 = 153 matches.
        int hunds = num / 100;
        int tens = (num - hunds * 100) / 10;
        int sigle = (num - hunds * 100 - tens * 10);
        // Mathf.Pow works in float, but cubes of single digits are small enough to compare
        // exactly.
        if (Mathf.Pow(hunds, 3) + Mathf.Pow(tens, 3) + Mathf.Pow(sigle, 3) == num)
        {
            return true;
        }
        return false;
    }

    public List<int> AnalysizeFigure(int num)
    {
        int nextNum = num;
        int tmp = 0;
        List<int> analysizeAssem = new List<int>();
        // Each pass divides by the smallest divisor: 12 gives 2, leaving 6, then 2, leaving 3,
        // then 3, so the list is [2, 2, 3]. For 1 the list is [1].
        do
        {
            tmp = GetMinSingleNumPrime(nextNum);
            analysizeAssem.Add(tmp);
            // tmp always divides nextNum, so the division has no remainder.
            nextNum = nextNum / tmp;
        } while (nextNum > 1);

        return analysizeAssem;
    }

    // ------------------------------------------------
    public int CalcInputFigturePlus(int figture, int time)
    {
        // For figture 2 and time 3 the terms are 2, 22 and 222, so the result is 246.
        int tmp = figture;
        int result = tmp;
        // For time of 1 or less the loop doesn't run and figture itself is returned.
        for (int i = 1; i < time; i++)
        {
            tmp = tmp * 10 + figture;
            result = result + tmp;
        }
        return result;
    }

    //16和28是完美数吗？ 6， 28，496， 8128
    //---------------Analysis perfectNum-----------------------
    public List<int> GetPerfectNumAssembly(int min, int max)
    {
        List<int> ret = new List<int>();
        for (int i = min; i <= max; i++)
        {
            List<int> analysized = AnalysizeFigure(i);
            // AnalysizeFigure gives a single entry for primes and for 1, so neither reaches the
            // divisor sum.
            if (analysized.Count == 1)
            {
                continue;
            }
            // The sum is 1 plus every divisor from 2 below i. 6 gives 1+2+3 = 6 and 28 gives
            // 1+2+4+7+14 = 28, so both are kept. Primes are skipped.
            int sum = 1;
            for (int j = 2; j < i; j++)
            {
                if (i % j == 0)
                {
                    sum += j;
                }
            }
            if (sum == i)
            {
                ret.Add(i);
            }
        }
        return ret;
    }
    // ------------------------------

    //一球从100米高度自由落下，每次落地后反跳回原高度的一半；再落下，求它在 第10次落地时，共经过多少米？第10次反弹多高？
    // nth height = 500 / (2 ^ nth);  bounce back = nth height / 2 += nth height 
    public float IteratorObjectHeight(int initHeight, int jumpNum)
    {
        // Halves once per jump, so initHeight 100 with jumpNum 10 gives 100 / 1024 = 0.09765625.
        float tmp = initHeight;
        for (int i = 0; i < jumpNum; i++)
        {
            tmp = tmp / 2;
        }
        return tmp;
    }

    #region compare each other numbers
    /// <summary>
    /// Leaves a &lt;= b &lt;= c through the ref parameters; for example 3, 1, 2 becomes 1, 2, 3.
    /// </summary>
    public void CompareEachOther(ref int a, ref int b, ref int c)
    {
        //step1, compare a and b
        if (a > b)
        {
            int tmp = a;
            a = b;
            b = tmp;
        }
        //step 2, compare b and c
        if (c < a)
        {
            // c is below both, so every value moves up one place and c goes first.
            int tmp = c;
            c = b;
            b = a;
            a = tmp;
        }
        else if (c < b)
        {
            // c lies between a and b, so only b and c trade places.
            int tmp = c;
            c = b;
            b = tmp;
        }
    }
    #endregion
    #region print trianlge
    /// <summary>
    /// print a php triangle
    /// </summary>
    public static void PrintDiamondGraphic()
    {
        //  1      3       5         3           1
        //q * * * q q * * * q q * * * * * q q * * * q q * q
        int starNum = 1;
        int counter = 0;
        int totalRow = 7;
        bool reverse = false;
        // Widths run 1, 3, 5, 7, 5, 3, 1. reverse flips once starNum reaches totalRow, and the
        // loop ends after totalRow passes.
        while (true)
        {
            if (!reverse && starNum == totalRow)
            {
                reverse = true;
            }
            // Padding for each side of the current width: 3 for one star and 0 for seven.
            int space = (totalRow - starNum) / 2;
            starNum = reverse ? starNum - 2 : starNum + 2;
            counter++;

            if (counter == totalRow)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Pads the stars with the same number of spaces on both sides, so (2, 3) gives "  ***  ".
    /// </summary>
    private static string DoPrint(int _space, int _star)
    {
        string star = string.Empty;
        string space = string.Empty;
        for (int j = 0; j < _space; j++)
        {
            space += " ";
        }

        for (int j = 0; j < _star; j++)
        {
            star += "*";
        }

        return string.Format("{0}{1}{2}", space, star, space);
    }
    #endregion

    #region 40'last two numbers
    /// <summary>
    /// tmp holds i! and sum adds each one up, so max 4 gives 1 + 2 + 6 + 24 = 33.
    /// </summary>
    public static int Multiplicative(int max)
    {
        int tmp = 1;
        int sum = tmp;
        for (int i = 2; i <= max; i++)
        {
            tmp = tmp * i;
            sum += tmp;
        }
        return sum;
    }
    #endregion

    #region print numbers
    public static void YangHuiTrangle(int rowNum)
    {
        // Row 1 is the single value 1. Each later row i has i entries and starts with 1.
        int[] lastRow = new int[1];
        lastRow[0] = 1;

        for (int i = 2; i <= rowNum; i++)
        {
            int[] curRow = new int[i];
            curRow[0] = 1;
            for (int j = 1; j < i; j++)
            {
                // An index past the end of lastRow has no value above it, so it is set to 1.
                if (lastRow.Length - 1 >= j)
                {
                    curRow[j] = lastRow[j] + lastRow[j - 1];
                }
                else
                {
                    curRow[j] = 1;
                }
                lastRow = curRow;
            }
        }
    }
    #endregion
}
