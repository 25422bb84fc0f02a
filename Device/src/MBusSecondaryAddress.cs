/*
 * Steps a secondary-address search pattern held as one digit per array element, where 15 marks a
 * wildcard position and 0 to 9 are fixed digits. GetNextAddress finds the first wildcard in search
 * direction, then after a conflict fixes that wildcard to 0 to narrow the pattern, or otherwise
 * increments the digit beside it with decimal carry, turning overflowed digits back into
 * wildcards. It returns false when the carry runs off the array or when the fixed digits, read as
 * a decimal number, pass the upper range.
 */
namespace Device
{
    public static class MBusSecondaryAddress
    {
        /// <summary>
        /// Changes the array in place. Forward examples: {1,2,15,...} becomes {1,3,15,...};
        /// {1,9,15,...} overflows to {2,15,15,...}; with bolConflict, {1,2,15,...} becomes
        /// {1,2,0,15,...}.
        /// </summary>
        public static bool GetNextAddress(bool bolBackward, byte[] btySecondaryAddress, bool bolConflict, int intUpperRange)
        {
            bool bolkRet = true;
            int intkWildcard = getWildcardIndex( bolBackward, btySecondaryAddress);
            int kIntPosition = getStartSearchIndex( bolBackward, btySecondaryAddress, intkWildcard);
            int intkVBlockResult = getInOrDecrement(bolBackward);

            //check if conflict occurd and next to search is detected
            if (bolConflict && (intkWildcard >= 0) && (intkWildcard < btySecondaryAddress.Length))
            {
                btySecondaryAddress[intkWildcard] = 0;
            }
            else
            {
                //start search
                btySecondaryAddress[kIntPosition] += 1;
                while ((btySecondaryAddress[kIntPosition] >= 10) && (bolkRet != false))
                {
                    btySecondaryAddress[kIntPosition] = 15;
                    if (((kIntPosition + intkVBlockResult) >= 0) && ((kIntPosition + intkVBlockResult) < btySecondaryAddress.Length))
                    {
                        kIntPosition += intkVBlockResult;
                        btySecondaryAddress[kIntPosition] += 1;
                    }
                    else
                    {
                        bolkRet = false;
                    }
                }
            }

            // The check uses the decimal value of the fixed digits minus one, so reaching
            // intUpperRange + 1 ends the search.
            if (bolkRet && ((getActualSecondaryAddress(btySecondaryAddress) - 1) >= intUpperRange))
            {
                bolkRet = false;
            }

            return bolkRet;
        }

        /// <summary>
        /// Returns the index of the first 15, scanning from index 0 forward or from the last index
        /// backward; without a wildcard it returns -1 forward and Length backward.
        /// </summary>
        private static int getWildcardIndex(bool bolBackward, byte[] btySecondaryAddress)
        {
            int intkVBlockResult = 1;
            int intkWildcard = 0;
            bool bolWildcard = false;
            if (bolBackward)
            {
                intkVBlockResult = -1;
                intkWildcard = btySecondaryAddress.Length - 1;
            }
            do
            {
                if (btySecondaryAddress[intkWildcard] == 15)
                {
                    bolWildcard = true;
                    intkWildcard -= intkVBlockResult;
                }
                intkWildcard += intkVBlockResult;
                if ((intkWildcard < 0) || (intkWildcard >= btySecondaryAddress.Length))
                {
                    if (bolBackward)
                    {
                        intkWildcard = btySecondaryAddress.Length;
                    }
                    else
                    {
                        intkWildcard = -1;
                    }
                    bolWildcard = true;
                }
            } while (!bolWildcard);
            return intkWildcard;
        }

        /// <summary>
        /// Picks the digit beside the wildcard, before it forward and after it backward; when that
        /// falls outside the array, index 7 is used forward and 0 backward.
        /// </summary>
        private static int getStartSearchIndex(bool bolBackward, byte[] btySecondaryAddress, int intWildcardIndex)
        {
            int kIntPosition = 0;
            if (!bolBackward)
            {
                kIntPosition = intWildcardIndex - 1;
                if (kIntPosition < 0)
                {
                    kIntPosition = 7;
                }
            }
            else
            {
                kIntPosition = intWildcardIndex + 1;
                if (kIntPosition >= btySecondaryAddress.Length)
                {
                    kIntPosition = 0;
                }
            }
            return kIntPosition;
        }

        /// <summary>
        /// Carry direction: toward lower indices forward, toward higher indices backward.
        /// </summary>
        private static int getInOrDecrement(bool bolBackward)
        {
            int intkVBlockResult = (bolBackward) ? 1 : -1;
            return intkVBlockResult;
        }

        /// <summary>
        /// Reads the array as a decimal number with index 0 most significant, skipping values of 10
        /// and above; for eight elements {1,3,15,15,15,15,15,15} gives 13000000.
        /// </summary>
        private static int getActualSecondaryAddress(byte[] btySecondaryAddress)
        {
            int intkRet = 0;
            int intkTmpMultiplier = 0;
            for (int intkIndex = btySecondaryAddress.Length - 1; intkIndex >= 0; intkIndex--)
            {
                if (btySecondaryAddress[intkIndex] < 0x0A)
                {
                    intkTmpMultiplier = btySecondaryAddress[intkIndex];
                    for (int i = 0; i < btySecondaryAddress.Length - 1 - intkIndex; i++)
                    {
                        intkTmpMultiplier *= 10;
                    }
                    intkRet += intkTmpMultiplier;
                }
            }
            return intkRet;
        }
    }
}
