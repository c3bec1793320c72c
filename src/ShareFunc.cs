/*
 * Formats a number as a fixed-width string of digits grouped by commas, padding it with zeros or
 * capping it at all nines so that it fits the requested width.
 */
using UnityEngine;

public class ShareFunc {

    /**
    * long型を変換
    */
    public static string ConverNumber(long num, int digit) {
        string ans = string.Empty;
        int c = 0;
        long[] array = new long[9]{10L,100L,1000L,10000L,100000L,1000000L,10000000L,100000000L,1000000000L};
        long d = 0L;
        long e = 0L;
        // A non-positive width is replaced by the number's digit count. For 12345 the first power
        // of ten above it is 100000, found at a = 4, which gives digit 5. A number of 1000000000
        // or more leaves digit unchanged.
        if(digit <= 0) {
            d = array[0];
            c = 1;
            for (int a=0; a<array.Length; a++) {
                if(array[a] > num) {
                    digit = c;
                    break;
                }
                c++;
            }
        }
        ans = string.Empty + num;
        // A number too long for the width becomes all nines (12345 with digit 3 gives "999"); a
        // number too short is padded with zeros (42 with digit 5 gives "00042").
        if(ans.Length > digit) {
            ans = string.Empty;
            for (int b=0; b<digit; b++) {
                ans = ans + "9";
            }
        } else if(ans.Length < digit) {
            for (int i=ans.Length; i<digit; i++) {
                ans = "0" + ans;
            }
        }
        // A comma between each group of three digits: "1234567" with digit 7 gives d = 2,
        // "1,234,567".
        d = (digit-1)/3;
        if(d < 0L) { d = 0L;}
        for(int i=0; i<d; i++) {
            // Each inserted comma shifts the digits to its left, hence the extra +i: in "1234567"
            // the first comma goes in at index 4, and the second at index 8 - 7 = 1.
            ans = ans.Insert(ans.Length-(int)(3L*(i+1L)+i), ",");
        }
        return ans;
    }
}
