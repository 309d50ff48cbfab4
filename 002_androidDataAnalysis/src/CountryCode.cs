/*
 * Maps short codes to area-code strings (a '+' followed by digits) and strips such a prefix from
 * phone numbers, with every table written as nested switch statements. Country2Area reads the
 * first two characters of a two-letter country code and MCC2Area the first three digits of a
 * mobile country code; both return "" when no entry matches. EraseArea goes the other way: it
 * finds a '+' in a phone string, measures how many digits after it form a prefix, and replaces the
 * ref argument with the text after that prefix. The three static methods share no state and need
 * no call order; all take their argument by ref, but only EraseArea assigns to it.
 */
using System;

/// <summary>
/// Has no fields and only static methods, so no call depends on an earlier one. All lookup data
/// sits in switch statements: adding a code means adding a case label in the right nested block. C#
/// rejects a duplicate case label within one switch at compile time, so each input can match at
/// most one entry.
/// </summary>
public class CountryCode
{
    // get the area code from two-letter country code 
    public static string Country2Area(ref string country)
    {
        // Guard before indexing: country[0] and country[1] are read without further checks below,
        // so a shorter string would throw IndexOutOfRangeException. Both "" and "D" return ""
        // here. A null argument still throws NullReferenceException at this Length read. Only the
        // first two characters are examined, so "DEU" is handled exactly like "DE". Matching
        // compares exact chars, so lowercase "de" finds no case and ends at the final empty
        // return.
        if (country.Length < 2)
            return "";
        // Two-level dispatch: the outer switch picks a block by the first letter, and an inner
        // switch (or an if, for letters with a single entry) picks the second letter. A hit
        // returns at once; a miss reaches the block's break and then the return "" at the end.
        // Example: "AT" enters case 'A', matches inner case 'T' and returns "+43".
        switch (country[0])
        {
            case 'A':
                // Case order inside an inner switch does not affect matching ('D' comes before 'U'
                // here, and 'I' comes last in the 'B' block), so a new letter can go anywhere in
                // its block as long as it appears only once.
                switch (country[1])
                {
                    case 'D': return "+376";
                    // Returned strings differ in length, from two characters such as "+7" to five
                    // such as "+1264" two lines down. A caller that concatenates or slices the
                    // result must not assume a fixed width.
                    case 'U': return "+61";
                    case 'O': return "+244";
                    case 'I': return "+1264";
                    case 'R': return "+54";
                    case 'G': return "+1268";
                    case 'W': return "+297";
                    case 'T': return "+43";
                    case 'S': return "+684";
                    // Several inputs can yield the same string: "AN", "BQ" and "CW" all return
                    // "+599". The mapping therefore cannot be inverted; a prefix alone does not
                    // identify one two-letter code.
                    case 'N': return "+599";
                    case 'M': return "+374";
                    case 'Z': return "+994";
                    case 'L': return "+355";
                    case 'E': return "+971";
                    case 'F': return "+93";
                    // "AQ" returns "+672", as do "CC", "CX" and "NF" further down, so four codes
                    // share this one result.
                    case 'Q': return "+672";
                    case 'X': return "+358";
                }
                // This break ends the outer case after an inner miss and sends control to the
                // return "" at the end. Example: "AA" enters case 'A', matches no inner letter,
                // and returns "".
                break;
            case 'B':
                switch (country[1])
                {
                    case 'A': return "+387";
                    case 'B': return "+1246";
                    case 'H': return "+973";
                    case 'D': return "+880";
                    case 'E': return "+32";
                    case 'F': return "+226";
                    case 'G': return "+359";
                    case 'J': return "+229";
                    case 'L': return "+590";
                    case 'M': return "+1441";
                    case 'N': return "+673";
                    case 'O': return "+591";
                    case 'Q': return "+599";
                    case 'R': return "+55";
                    case 'S': return "+1242";
                    case 'T': return "+975";
                    case 'W': return "+267";
                    case 'Y': return "+375";
                    case 'Z': return "+501";
                    case 'I': return "+257";
                }
                break;
            case 'C':
                switch (country[1])
                {
                    // "CA" returns "+1", the same string as "US" in the 'U' block, so a caller
                    // comparing results cannot tell these two inputs apart.
                    case 'A': return "+1";
                    case 'H': return "+41";
                    case 'O': return "+57";
                    case 'I': return "+225";
                    case 'K': return "+682";
                    case 'R': return "+506";
                    case 'U': return "+53";
                    case 'W': return "+599";
                    case 'V': return "+238";
                    case 'X': return "+672";
                    case 'Y': return "+357";
                    case 'M': return "+237";
                    case 'N': return "+86";
                    case 'D': return "+243";
                    case 'G': return "+242";
                    case 'F': return "+236";
                    case 'L': return "+56";
                    case 'Z': return "+420";
                    case 'C': return "+672";
                }
                break;
            case 'D':
                switch (country[1])
                {
                    // "DE" enters case 'D', then inner case 'E', and returns "+49". The result has
                    // the shape EraseArea measures: for "+49" its table counts two digits after
                    // the '+'.
                    case 'E': return "+49";
                    case 'J': return "+253";
                    case 'K': return "+45";
                    case 'M': return "+1767";
                    case 'O': return "+1809";
                    case 'Z': return "+213";
                }
                break;
            case 'E':
                switch (country[1])
                {
                    case 'C': return "+593";
                    case 'E': return "+372";
                    case 'G': return "+20";
                    case 'H': return "+210";
                    case 'R': return "+291";
                    case 'S': return "+34";
                    case 'T': return "+251";
                }
                break;
            case 'F':
                switch (country[1])
                {
                    case 'I': return "+358";
                    case 'J': return "+679";
                    case 'K': return "+500";
                    case 'M': return "+691";
                    case 'O': return "+298";
                    case 'R': return "+33";
                }
                break;
            case 'G':
                switch (country[1])
                {
                    case 'A': return "+241";
                    // "GB" returns "+44", the same string that "JE" returns in the 'J' block.
                    case 'B': return "+44";
                    case 'D': return "+1473";
                    case 'E': return "+995";
                    case 'F': return "+594";
                    case 'G': return "+1481";
                    case 'H': return "+233";
                    case 'I': return "+350";
                    case 'L': return "+299";
                    case 'M': return "+220";
                    case 'N': return "+224";
                    case 'P': return "+590";
                    case 'Q': return "+240";
                    case 'R': return "+30";
                    case 'T': return "+502";
                    case 'U': return "+1671";
                    case 'W': return "+245";
                    case 'Y': return "+592";
                }
                break;
            case 'H':
                switch (country[1])
                {
                    case 'K': return "+852";
                    case 'N': return "+504";
                    case 'R': return "+385";
                    case 'T': return "+509";
                    case 'U': return "+36";
                }
                break;
            case 'I':
                switch (country[1])
                {
                    case 'D': return "+62";
                    case 'E': return "+353";
                    case 'L': return "+972";
                    case 'N': return "+91";
                    case 'O': return "+246";
                    case 'Q': return "+964";
                    case 'R': return "+98";
                    case 'S': return "+354";
                    case 'T': return "+39";
                }
                break;
            case 'J':
                switch (country[1])
                {
                    case 'P': return "+81";
                    case 'M': return "+1876";
                    case 'O': return "+962";
                    // Shares "+44" with "GB". In EraseArea the digits '4','4' after a '+' count as
                    // a two-digit prefix, so either result would be measured the same way.
                    case 'E': return "+44";
                }
                break;
            case 'K':
                switch (country[1])
                {
                    case 'E': return "+254";
                    case 'G': return "+996";
                    case 'H': return "+855";
                    case 'I': return "+686";
                    case 'M': return "+269";
                    case 'N': return "+1869";
                    case 'P': return "+850";
                    case 'R': return "+82";
                    case 'Y': return "+1345";
                    case 'W': return "+965";
                    // "KZ" returns "+7", as does "RU" in the 'R' block. EraseArea treats a '7'
                    // after '+' as a one-digit prefix regardless of what follows.
                    case 'Z': return "+7";
                }
                break;
            case 'L':
                switch (country[1])
                {
                    case 'A': return "+856";
                    case 'B': return "+961";
                    case 'C': return "+1758";
                    case 'I': return "+423";
                    case 'K': return "+94";
                    case 'R': return "+231";
                    case 'S': return "+266";
                    case 'T': return "+370";
                    case 'U': return "+352";
                    case 'V': return "+371";
                    case 'Y': return "+218";
                }
                break;
            case 'M':
                switch (country[1])
                {
                    case 'A': return "+212";
                    case 'C': return "+377";
                    case 'D': return "+373";
                    case 'E': return "+382";
                    case 'G': return "+261";
                    case 'H': return "+692";
                    case 'K': return "+389";
                    case 'L': return "+223";
                    case 'M': return "+95";
                    case 'N': return "+976";
                    case 'O': return "+853";
                    case 'P': return "+1670";
                    case 'Q': return "+596";
                    case 'R': return "+222";
                    case 'S': return "+1664";
                    case 'T': return "+356";
                    case 'U': return "+230";
                    case 'V': return "+960";
                    case 'W': return "+265";
                    case 'X': return "+52";
                    case 'Y': return "+60";
                    case 'Z': return "+258";
                }
                break;
            case 'N':
                switch (country[1])
                {
                    case 'A': return "+264";
                    case 'C': return "+687";
                    case 'E': return "+227";
                    case 'F': return "+672";
                    case 'G': return "+234";
                    case 'I': return "+505";
                    case 'L': return "+31";
                    case 'O': return "+47";
                    case 'P': return "+977";
                    case 'R': return "+674";
                    case 'U': return "+683";
                    case 'Z': return "+64";
                }
                break;
            // Letters with a single entry use an if instead of an inner switch; the effect is the
            // same. "OM" returns "+968", and any other second letter falls to the break and the
            // final return "".
            case 'O':
                if (country[1] == 'M')
                    return "+968";
                break;
            case 'P':
                switch (country[1])
                {
                    case 'A': return "+507";
                    case 'E': return "+51";
                    case 'H': return "+63";
                    case 'K': return "+92";
                    case 'L': return "+48";
                    case 'M': return "+508";
                    case 'N': return "+64";
                    case 'R': return "+1787";
                    case 'S': return "+970";
                    case 'T': return "+351";
                    case 'W': return "+680";
                    case 'Y': return "+595";
                    case 'F': return "+689";
                    case 'G': return "+675";
                }
                break;
            // Same single-entry form as case 'O': only "QA" matches here, and every other "Q?"
            // input returns "".
            case 'Q':
                if (country[1] == 'A')
                    return "+974";
                break;
            case 'R':
                switch (country[1])
                {
                    case 'E': return "+262";
                    case 'O': return "+40";
                    case 'S': return "+381";
                    // Returns "+7", shared with "KZ" in the 'K' block.
                    case 'U': return "+7";
                    case 'W': return "+250";
                }
                break;
            case 'S':
                switch (country[1])
                {
                    case 'A': return "+966";
                    case 'B': return "+677";
                    case 'C': return "+248";
                    case 'D': return "+249";
                    case 'E': return "+46";
                    case 'G': return "+65";
                    case 'H': return "+290";
                    case 'I': return "+386";
                    case 'J': return "+47";
                    case 'K': return "+421";
                    case 'L': return "+232";
                    case 'M': return "+378";
                    case 'N': return "+221";
                    case 'O': return "+252";
                    case 'R': return "+597";
                    case 'S': return "+211";
                    case 'T': return "+239";
                    case 'V': return "+503";
                    case 'Y': return "+963";
                    case 'Z': return "+268";
                }
                break;
            case 'T':
                switch (country[1])
                {
                    case 'G': return "+228";
                    case 'H': return "+66";
                    case 'J': return "+992";
                    case 'K': return "+690";
                    case 'L': return "+670";
                    case 'M': return "+993";
                    case 'N': return "+216";
                    case 'O': return "+676";
                    case 'R': return "+90";
                    case 'T': return "+1868";
                    case 'Z': return "+255";
                    case 'C': return "+1649";
                    case 'D': return "+235";
                    case 'V': return "+688";
                    case 'W': return "+886";
                }
                break;
            case 'U':
                switch (country[1])
                {
                    case 'A': return "+380";
                    case 'G': return "+256";
                    case 'S': return "+1";
                    case 'Y': return "+598";
                    case 'Z': return "+998";
                }
                break;
            case 'V':
                switch (country[1])
                {
                    case 'A': return "+379";
                    case 'C': return "+1784";
                    case 'E': return "+58";
                    case 'G': return "+1284";
                    case 'I': return "+1340";
                    case 'N': return "+84";
                    case 'U': return "+678";
                }
                break;
            case 'W':
                switch (country[1])
                {
                    case 'F': return "+681";
                    case 'S': return "+685";
                }
                break;
            // Case 'X' has no entries, so every input starting with 'X' returns "" exactly as a
            // letter with no case would. Every uppercase letter from 'A' to 'Z' has a case here,
            // so only other characters (digits, lowercase letters, punctuation) skip the outer
            // switch entirely.
            case 'X':
                break;
            case 'Y':
                switch (country[1])
                {
                    case 'E': return "+967";
                    // "YT" returns "+269", the same string as "KM" in the 'K' block.
                    case 'T': return "+269";
                }
                break;
            case 'Z':
                switch (country[1])
                {
                    case 'A': return "+27";
                    case 'M': return "+260";
                    case 'W': return "+263";
                }
                break;
        }
        // Single miss result, reached after any outer or inner miss. The same "" is returned for
        // an input shorter than two characters, so a caller cannot tell a short input from an
        // unknown code.
        return "";
    }
    // get the area code from three-digit mobile country code 
    public static string MCC2Area(ref string mcc)
    {
        // Guard before indexing: mcc[0], mcc[1] and mcc[2] are read below without further checks.
        // Shorter strings return "", and a null argument throws NullReferenceException at this
        // Length read. Only the first three characters are used, so "2621" is handled like "262".
        if (mcc.Length < 3)
            return "";
        // Three-level dispatch, one switch per digit. Example: "262" goes to case '2', then inner
        // '6', then innermost '2', and returns "+49". A first digit with no case here ('0', '1',
        // '8', '9' or any non-digit) skips straight to the final return "".
        switch (mcc[0])
        {
            case '2':
                switch (mcc[1])
                {
                    // In the 20x block only the even third digits 2, 4, 6 and 8 are listed, so
                    // "201" or "203" returns "".
                    case '0':
                        switch (mcc[2])
                        {
                            case '2': return "+30";
                            case '4': return "+31";
                            case '6': return "+32";
                            case '8': return "+33";
                        }
                        break;
                    case '1':
                        switch (mcc[2])
                        {
                            case '2': return "+377";
                            case '3': return "+376";
                            case '4': return "+34";
                            case '6': return "+36";
                            case '8': return "+387";
                            case '9': return "+385";
                        }
                        break;
                    case '2':
                        switch (mcc[2])
                        {
                            case '0': return "+381";
                            case '2': return "+39";
                            case '5': return "+379";
                            case '6': return "+40";
                            case '8': return "+41";
                        }
                        break;
                    case '3':
                        switch (mcc[2])
                        {
                            case '0': return "+420";
                            case '1': return "+421";
                            case '2': return "+43";
                            // Stacked empty labels fall through to the next statement, so both
                            // "234" and "235" return "+44". C# permits fall-through only for empty
                            // case sections like this one.
                            case '4':
                            case '5': return "+44";
                            case '8': return "+45";
                        }
                        break;
                    case '4':
                        switch (mcc[2])
                        {
                            case '0': return "+46";
                            case '2': return "+47";
                            case '4': return "+358";
                            case '6': return "+370";
                            case '7': return "+371";
                            case '8': return "+372";
                        }
                        break;
                    case '5':
                        switch (mcc[2])
                        {
                            // "250" returns "+7", as does "401" in the 40x block, so two MCCs give
                            // one prefix. Country2Area likewise returns "+7" for both "KZ" and
                            // "RU".
                            case '0': return "+7";
                            case '5': return "+380";
                            case '7': return "+375";
                            case '9': return "+373";
                        }
                        break;
                    case '6':
                        switch (mcc[2])
                        {
                            case '0': return "+48";
                            case '2': return "+49";
                            case '6': return "+350";
                            case '8': return "+351";
                        }
                        break;
                    case '7':
                        switch (mcc[2])
                        {
                            case '0': return "+352";
                            case '2': return "+353";
                            case '4': return "+354";
                            case '6': return "+355";
                            case '8': return "+356";
                        }
                        break;
                    case '8':
                        switch (mcc[2])
                        {
                            case '0': return "+357";
                            case '2': return "+995";
                            case '3': return "+374";
                            case '4': return "+359";
                            case '6': return "+90";
                            case '8': return "+298";
                        }
                        break;
                    case '9':
                        switch (mcc[2])
                        {
                            case '0': return "+299";
                            case '2': return "+378";
                            case '3': return "+386";
                            case '4': return "+389";
                            case '5': return "+423";
                            case '7': return "+382";
                        }
                        break;
                }
                break;
            case '3':
                switch (mcc[1])
                {
                    case '0':
                        switch (mcc[2])
                        {
                            // "302" returns "+1"; together with 310 through 316 below, eight MCCs
                            // in this block produce "+1".
                            case '2': return "+1";
                            case '8': return "+508";
                        }
                        break;
                    case '1':
                        switch (mcc[2])
                        {
                            // Seven stacked labels share one return, so every MCC from "310" to
                            // "316" yields "+1". "317", "318" and "319" have no label and return
                            // "".
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                                return "+1";
                        }
                        break;
                    // The 32x case has no inner switch at all, so every input from "320" to "329"
                    // breaks out and returns "".
                    case '2':
                        break;
                    case '3':
                        switch (mcc[2])
                        {
                            case '0': return "+1787";
                            case '2': return "+1340";
                            case '4': return "+52";
                            case '8': return "+1876";
                        }
                        break;
                    case '4':
                        switch (mcc[2])
                        {
                            case '0': return "+590";
                            case '2': return "+1246";
                            case '4': return "+1268";
                            case '6': return "+1345";
                            case '8': return "+1284";
                        }
                        break;
                    case '5':
                        switch (mcc[2])
                        {
                            case '0': return "+1441";
                            case '2': return "+1473";
                            case '4': return "+1664";
                            case '6': return "+1869";
                            case '8': return "+1758";
                        }
                        break;
                    case '6':
                        switch (mcc[2])
                        {
                            case '0': return "+1784";
                            // "362" returns "+599", the same string Country2Area gives for "AN",
                            // "BQ" and "CW".
                            case '2': return "+599";
                            case '3': return "+297";
                            case '4': return "+1242";
                            case '5': return "+1264";
                            case '6': return "+1767";
                            case '8': return "+53";
                        }
                        break;
                    case '7':
                        switch (mcc[2])
                        {
                            case '0': return "+1809";
                            case '2': return "+509";
                            case '4': return "+1868";
                            case '6': return "+1649";
                        }
                        break;
                }
                break;
            case '4':
                switch (mcc[1])
                {
                    case '0':
                        switch (mcc[2])
                        {
                            case '0': return "+994";
                            case '1': return "+7";
                            case '2': return "+975";
                            // A case whose only statement is break behaves exactly like a missing
                            // label: it leaves the inner switch and the method returns "".
                            // Example: "403" returns "". Turning such an entry into a result means
                            // replacing the break with a return.
                            case '3': break;
                            case '4':
                            case '5':
                            case '6':
                                // "404", "405" and "406" share one return through stacked labels,
                                // all giving "+91".
                                return "+91";
                        }
                        break;
                    case '1':
                        switch (mcc[2])
                        {
                            case '0': return "+92";
                            case '1': break;
                            case '2': return "+93";
                            case '3': return "+94";
                            case '4': return "+95";
                            case '5': return "+961";
                            case '6': return "+962";
                            case '7': return "+963";
                            case '8': return "+964";
                            case '9': return "+965";
                        }
                        break;
                    case '2':
                        switch (mcc[2])
                        {
                            case '0': return "+966";
                            case '1': return "+967";
                            case '2': return "+968";
                            case '3': break;
                            // "424" returns "+971"; "430" and "431" in the next block return the
                            // same string, so three MCCs share this result.
                            case '4': return "+971";
                            case '5': return "+972";
                            case '6': return "+973";
                            case '7': return "+974";
                            case '8': return "+976";
                            case '9': return "+977";
                        }
                        break;
                    case '3':
                        switch (mcc[2])
                        {
                            // Two separate cases return the identical "+971" here instead of
                            // stacking labels; the effect is the same as "424" above.
                            case '0': return "+971";
                            case '1': return "+971";
                            case '2': return "+98";
                            case '3': break;
                            case '4': return "+998";
                            case '5': break;
                            case '6': return "+992";
                            case '7': return "+996";
                            case '8': return "+993";
                        }
                        break;
                    case '4':
                        switch (mcc[2])
                        {
                            // "440" and "441" share "+81" through stacked labels; every other 44x
                            // input returns "".
                            case '0':
                            case '1':
                                return "+81";
                        }
                        break;
                    case '5':
                        switch (mcc[2])
                        {
                            case '0': return "+82";
                            case '1': break;
                            case '2': return "+84";
                            case '3': break;
                            case '4': return "+852";
                            case '5': return "+853";
                            case '6': return "+855";
                            case '7': return "+856";
                        }
                        break;
                    case '6':
                        switch (mcc[2])
                        {
                            // "460" and "461" share "+86". The following explicit break cases
                            // ("462" to "465") return "", as does any unlisted digit such as
                            // "468".
                            case '0':
                            case '1':
                                return "+86";
                            case '2': break;
                            case '3': break;
                            case '4': break;
                            case '5': break;
                            case '6': return "+886";
                            case '7': return "+850";
                        }
                        break;
                    case '7':
                        switch (mcc[2])
                        {
                            case '0': return "+880";
                            // Only "470" and "472" are listed in the 47x block; the other eight
                            // third digits return "".
                            case '2': return "+960";
                        }
                        break;
                }
                break;
            case '5':
                switch (mcc[1])
                {
                    case '0':
                        switch (mcc[2])
                        {
                            case '2': return "+60";
                            case '5': return "+61";
                        }
                        break;
                    case '1':
                        switch (mcc[2])
                        {
                            case '0': return "+62";
                            case '4': return "+670";
                            case '5': return "+63";
                        }
                        break;
                    case '2':
                        switch (mcc[2])
                        {
                            case '0': return "+66";
                            case '5': return "+65";
                            case '8': return "+673";
                        }
                        break;
                    case '3':
                        switch (mcc[2])
                        {
                            // "530" returns "+64". The explicit break entries that follow ("531"
                            // to "533" and "538") return "".
                            case '0': return "+64";
                            case '1': break;
                            case '2': break;
                            case '3': break;
                            case '4': return "+1670";
                            case '5': return "+1671";
                            case '6': return "+674";
                            case '7': return "+675";
                            case '8': break;
                            case '9': return "+676";
                        }
                        break;
                    case '4':
                        switch (mcc[2])
                        {
                            case '0': return "+677";
                            case '1': return "+678";
                            case '2': return "+679";
                            case '3': return "+681";
                            case '4': return "+684";
                            case '6': return "+687";
                            case '7': return "+689";
                            // Case order in this block is not numeric ('9' is listed before '8',
                            // and '5' comes last). Switch matching does not depend on label order,
                            // so entries can be reordered or inserted anywhere without changing
                            // results.
                            case '9': return "+685";
                            case '8': return "+682";
                            case '5': return "+686";
                        }
                        break;
                    case '5':
                        switch (mcc[2])
                        {
                            case '0': return "+691";
                            case '1': return "+692";
                            case '2': return "+680";
                            case '3': break;
                            case '4': break;
                            // "555" returns "+683". The break entries "553" and "554", and any
                            // unlisted digit, return "".
                            case '5': return "+683";
                        }
                        break;
                }
                break;
            case '6':
                switch (mcc[1])
                {
                    case '0':
                        switch (mcc[2])
                        {
                            // The 60x block starts at "602"; "600" and "601" have no label and
                            // return "".
                            case '2': return "+20";
                            case '3': return "+213";
                            case '4': return "+212";
                            case '5': return "+216";
                            case '6': return "+218";
                            case '7': return "+220";
                            case '8': return "+221";
                            case '9': return "+222";
                        }
                        break;
                    case '1':
                        switch (mcc[2])
                        {
                            // In the 61x block every third digit is listed and the result rises by
                            // one per digit ("610" gives "+223", "619" gives "+232"). The tables
                            // do not follow such a rule throughout, so each entry has to be read
                            // as written rather than computed.
                            case '0': return "+223";
                            case '1': return "+224";
                            case '2': return "+225";
                            case '3': return "+226";
                            case '4': return "+227";
                            case '5': return "+228";
                            case '6': return "+229";
                            case '7': return "+230";
                            case '8': return "+231";
                            case '9': return "+232";
                        }
                        break;
                    case '2':
                        switch (mcc[2])
                        {
                            case '0': return "+233";
                            case '1': return "+234";
                            case '2': return "+235";
                            case '3': return "+236";
                            case '4': return "+237";
                            case '5': return "+238";
                            case '6': return "+239";
                            case '7': return "+240";
                            case '8': return "+241";
                            case '9': return "+242";
                        }
                        break;
                    case '3':
                        switch (mcc[2])
                        {
                            case '0': return "+243";
                            case '1': return "+244";
                            case '2': return "+245";
                            // The progression breaks here: "632" gives "+245" but "633" gives
                            // "+248". This is why the results cannot be derived from the MCC
                            // digits.
                            case '3': return "+248";
                            case '4': return "+249";
                            case '5': return "+250";
                            case '6': return "+251";
                            case '7': return "+252";
                            case '8': return "+253";
                            case '9': return "+254";
                        }
                        break;
                    case '4':
                        switch (mcc[2])
                        {
                            case '0': return "+255";
                            case '1': return "+256";
                            case '2': return "+257";
                            case '3': return "+258";
                            // "644" is listed only to break, so it returns "" while its neighbours
                            // "643" and "645" both return a prefix.
                            case '4': break;
                            case '5': return "+260";
                            case '6': return "+261";
                            case '7': return "+262";
                            case '8': return "+263";
                            case '9': return "+264";
                        }
                        break;
                    case '5':
                        switch (mcc[2])
                        {
                            case '0': return "+265";
                            case '1': return "+266";
                            case '2': return "+267";
                            case '3': return "+268";
                            case '4': return "+269";
                            case '5': return "+27";
                            // "656" returns "" through its explicit break, and "658" and "659"
                            // have no label, so they also return "".
                            case '6': break;
                            case '7': return "+291";
                        }
                        break;
                }
                break;
            case '7':
                switch (mcc[1])
                {
                    case '0':
                        switch (mcc[2])
                        {
                            // The 70x block lists only the even third digits 2, 4, 6 and 8; odd
                            // digits return "".
                            case '2': return "+501";
                            case '4': return "+502";
                            case '6': return "+503";
                            case '8': return "+504";
                        }
                        break;
                    case '1':
                        switch (mcc[2])
                        {
                            case '0': return "+505";
                            case '2': return "+506";
                            case '4': return "+507";
                            case '6': return "+51";
                        }
                        break;
                    case '2':
                        switch (mcc[2])
                        {
                            case '2': return "+54";
                            case '4': return "+55";
                        }
                        break;
                    case '3':
                        switch (mcc[2])
                        {
                            case '0': return "+56";
                            case '2': return "+57";
                            case '4': return "+58";
                            case '6': return "+591";
                            case '8': return "+592";
                        }
                        break;
                    case '4':
                        switch (mcc[2])
                        {
                            case '0': return "+593";
                            case '2': return "+594";
                            case '4': return "+595";
                            case '6': return "+597";
                            case '8': return "+598";
                        }
                        break;
                    case '5':
                        switch (mcc[2])
                        {
                            // "750" is the only entry in the 75x block; every other 75x input
                            // returns "".
                            case '0': return "+500";
                        }
                        break;
                }
                break;
        }
        // Single miss result, shared by unknown MCCs, explicit break entries and inputs shorter
        // than three characters.
        return "";
    }

    public static void EraseArea(ref string phone)
    {
        // r is the length in digits of the prefix found after a '+', where 0 means none was found.
        // The prefix and everything before it are removed only when r ends nonzero. The method
        // reads nothing but the phone string and writes only through the ref argument; if no
        // prefix is recognized, the caller's string is left untouched.
        int r = 0;
        // Index of the first character after the last '+' examined; combined with r it gives the
        // cut position.
        int pos = 0;
        // Scans left to right for a '+'. The scan stops at the break after the lookup for the
        // first '+' whose lookup finishes without an exception, even when that lookup set no
        // length.
        for (int i = 0; i < phone.Length; ++i)
        {
            if ('+' == phone[i])
            {
                // n is the text after the '+'. When '+' is the last character, n is "" and the
                // n[0] read below throws, which the catch absorbs.
                string n = phone.Substring(i + 1);
                pos = i + 1;
                // The tables read up to n[3], and a string indexer throws IndexOutOfRangeException
                // past the end. A read can run past the end only when every character after the
                // '+' matched a digit case, so no further '+' remains. After the catch, the loop
                // finds nothing more and r keeps whatever was set before the failing read.
                // Example: "+1" sets r to 1, then n[1] throws; r stays 1.
                try
                {
                    // The first digit selects a table. '0' and non-digits (such as a space after
                    // the '+') have no case, so r keeps its value and the method leaves the string
                    // unchanged.
                    switch (n[0])
                    {
                        case '1':
                            // For '1', r is set to 1 before any deeper read, so a plain one-digit
                            // prefix is counted even when the inner checks match nothing or run
                            // past the end. Only the specific four-digit combinations below raise
                            // r to 4.
                            r = 1;
                            switch (n[1])
                            {
                                case '2':
                                    // Four-digit prefixes under "12" are matched digit by digit.
                                    // Example: "+12425551234" gives n[1]='2', n[2]='4', n[3]='2',
                                    // so r becomes 4, pos is 1 and the result is "5551234".
                                    // "+1243" keeps r at 1.
                                    switch (n[2])
                                    {
                                        case '4':
                                            if (n[3] == '2' || n[3] == '6')
                                                r = 4;
                                            break;
                                        case '6':
                                            if (n[3] == '4' || n[3] == '8')
                                                r = 4;
                                            break;
                                        case '8':
                                            if (n[3] == '4')
                                                r = 4;
                                            break;
                                    }
                                    break;
                                case '3':
                                    // Only "+1340" and "+1345" reach r = 4 in the "13" branch;
                                    // "+1341" or "+1350" keep the one-digit prefix.
                                    if (n[2] == '4')
                                        if (n[3] == '0' || n[3] == '5')
                                            r = 4;
                                    break;
                                case '4':
                                    switch (n[2])
                                    {
                                        case '4':
                                            if (n[3] == '1')
                                                r = 4;
                                            break;
                                        case '7':
                                            if (n[3] == '3')
                                                r = 4;
                                            break;
                                        case '8':
                                            if (n[3] == '1')
                                                r = 4;
                                            break;
                                    }
                                    break;
                                case '6':
                                    // Under "16", only "1649", "1664", "1670" and "1671" count as
                                    // four digits; "+1650" stays at r = 1.
                                    switch (n[2])
                                    {
                                        case '4':
                                            if (n[3] == '9')
                                                r = 4;
                                            break;
                                        case '6':
                                            if (n[3] == '4')
                                                r = 4;
                                            break;
                                        case '7':
                                            if (n[3] == '0' || n[3] == '1')
                                                r = 4;
                                            break;
                                    }
                                    break;
                                case '7':
                                    switch (n[2])
                                    {
                                        case '5':
                                            if (n[3] == '8')
                                                r = 4;
                                            break;
                                        case '6':
                                            if (n[3] == '7')
                                                r = 4;
                                            break;
                                        case '8':
                                            // "1784" and "1787" count as four digits; "+1785"
                                            // keeps r at 1, so only the leading '1' is removed.
                                            if (n[3] == '4' || n[3] == '7')
                                                r = 4;
                                            break;
                                    }
                                    break;
                                case '8':
                                    switch (n[2])
                                    {
                                        case '0':
                                            if (n[3] == '9')
                                                r = 4;
                                            break;
                                        case '6':
                                            if (n[3] == '8' || n[3] == '9')
                                                r = 4;
                                            break;
                                        case '7':
                                            if (n[3] == '6')
                                                r = 4;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case '2':
                            // For '2' there is no default length: unlisted second digits leave r
                            // unchanged, which means 0 on the first '+', and the number is not
                            // shortened. Example: "+214" matches case '1' but its third digit '4'
                            // has no label, so nothing is removed.
                            switch (n[1])
                            {
                                case '0':
                                    // "+20" sets r to 2 without reading n[2], so even a string
                                    // ending right after these digits does not throw here.
                                    r = 2;
                                    break;
                                case '1':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '6':
                                        case '8':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '2':
                                    // Every digit is accepted as the third character, but a
                                    // non-digit such as '-' in "+22-5" matches nothing and leaves
                                    // r unchanged.
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '3':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '4':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '5':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '6':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '7':
                                    r = 2;
                                    break;
                                // The "28" branch sets nothing, so a number starting "+28" is
                                // never shortened.
                                case '8':
                                    break;
                                case '9':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case '3':
                            // In the '3' table, second digits 0 to 4, 6 and 9 give two-digit
                            // prefixes; 35x and 37x take any third digit; 38x takes only the
                            // listed third digits.
                            switch (n[1])
                            {
                                case '0':
                                case '1':
                                case '2':
                                case '3':
                                case '4':
                                    r = 2;
                                    break;
                                case '5':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '6':
                                    r = 2;
                                    break;
                                case '7':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '8':
                                    // "383", "384" and "388" are absent, so for example "+3834"
                                    // leaves r unchanged while "+3852" gives r = 3.
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '9':
                                    r = 2;
                                    break;
                            }
                            break;
                        case '4':
                            // Every second digit except '2' gives a two-digit prefix; under "42"
                            // only 420, 421 and 423 count, and "+422" leaves r unchanged.
                            switch (n[1])
                            {
                                case '0':
                                    r = 2;
                                    break;
                                case '1':
                                    r = 2;
                                    break;
                                case '2':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '3':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '3':
                                    r = 2;
                                    break;
                                case '4':
                                    r = 2;
                                    break;
                                case '5':
                                    r = 2;
                                    break;
                                case '6':
                                    r = 2;
                                    break;
                                case '7':
                                    r = 2;
                                    break;
                                case '8':
                                    r = 2;
                                    break;
                                case '9':
                                    r = 2;
                                    break;
                            }
                            break;
                        case '5':
                            // Second digits 1 through 8 give two-digit prefixes; 50x and 59x take
                            // any third digit as a three-digit prefix.
                            switch (n[1])
                            {
                                case '0':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '1':
                                    r = 2;
                                    break;
                                case '2':
                                    r = 2;
                                    break;
                                case '3':
                                    r = 2;
                                    break;
                                case '4':
                                    r = 2;
                                    break;
                                case '5':
                                    r = 2;
                                    break;
                                case '6':
                                    r = 2;
                                    break;
                                case '7':
                                    r = 2;
                                    break;
                                case '8':
                                    r = 2;
                                    break;
                                case '9':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case '6':
                            // Second digits 0 through 6 give two digits; 67x accepts every third
                            // digit except '1', 68x any digit, and 69x only 0, 1 and 2.
                            switch (n[1])
                            {
                                case '0':
                                    r = 2;
                                    break;
                                case '1':
                                    r = 2;
                                    break;
                                case '2':
                                    r = 2;
                                    break;
                                case '3':
                                    r = 2;
                                    break;
                                case '4':
                                    r = 2;
                                    break;
                                case '5':
                                    r = 2;
                                    break;
                                case '6':
                                    r = 2;
                                    break;
                                case '7':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '8':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                        case '9':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '9':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                            r = 3;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case '7':
                            // '7' sets r to 1 with no further reads, so it can never throw.
                            // Example: "+79161234567" gives pos 1 and t 2, leaving "9161234567".
                            r = 1;
                            break;
                        case '8':
                            // Second digits 1, 2, 4 and 6 give two digits; 85x and 88x need a
                            // listed third digit; "+80", "+83", "+87" and "+89" match nothing and
                            // leave r unchanged.
                            switch (n[1])
                            {
                                case '1':
                                    r = 2;
                                    break;
                                case '2':
                                    r = 2;
                                    break;
                                case '4':
                                    r = 2;
                                    break;
                                case '5':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '2':
                                        case '3':
                                        case '5':
                                        case '6':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '6':
                                    r = 2;
                                    break;
                                case '8':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '6':
                                            r = 3;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case '9':
                            // Second digits 0 to 5 and 8 give two digits; 96x accepts every third
                            // digit but '9', 97x accepts 0 to 7, and 99x only the listed digits.
                            switch (n[1])
                            {
                                case '0':
                                    r = 2;
                                    break;
                                case '1':
                                    r = 2;
                                    break;
                                case '2':
                                    r = 2;
                                    break;
                                case '3':
                                    r = 2;
                                    break;
                                case '4':
                                    r = 2;
                                    break;
                                case '5':
                                    r = 2;
                                    break;
                                case '6':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                        case '8':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '7':
                                    switch (n[2])
                                    {
                                        case '0':
                                        case '1':
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '7':
                                            r = 3;
                                            break;
                                    }
                                    break;
                                case '8':
                                    r = 2;
                                    break;
                                case '9':
                                    switch (n[2])
                                    {
                                        case '2':
                                        case '3':
                                        case '4':
                                        case '5':
                                        case '6':
                                        case '8':
                                            r = 3;
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    // This break leaves the for loop, not a switch, and it is reached only when
                    // the lookup did not throw. Example: in "+0 +49 301", the first '+' is
                    // followed by '0', which has no case, so the loop ends with r = 0 and the
                    // later "+49" is never examined.
                    break;
                }
                catch (System.IndexOutOfRangeException)
                {
                }
            }
        }
        // With r still 0 (no '+', or no matching table entry) the string is returned as it came
        // in.
        if (0 != r)
        {
            // t is an absolute index into the original string: pos skips the '+' and r skips the
            // prefix digits. Substring(t) therefore drops everything before the '+' as well.
            // Example: "tel:+4930123" has the '+' at index 4, so pos is 5, r is 2 and t is 7,
            // giving "30123".
            int t = r + pos;
            // A strict check means a prefix that reaches the end leaves the string unchanged
            // instead of emptying it: "+49" has length 3 and t is 3. Characters after the prefix
            // are kept as they are, so "+1 555" becomes " 555", including the space.
            if (t < phone.Length)
                phone = phone.Substring(t);
        }
    }
}
