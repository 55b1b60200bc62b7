/*
 * Lists first-letter filters for cardholders: All is -1, OTHER is 0, and A to Z equal the char
 * codes of 'A' to 'Z', so (CardholderFistLetter)'C' is C; Any, Empty and None follow at 91 to 93.
 */
using System.ComponentModel.DataAnnotations;


namespace GalleLin.Common
{
    public enum CardholderFistLetter
    {
        [Display(Name = "All")]
        All = -1,

        [Display(Name = "Other")]
        OTHER = 0,

        A = 65,
        B = 66,
        C = 67,
        D = 68,
        E = 69,
        F = 70,
        G = 71,
        H = 72,
        I = 73,
        J = 74,
        K = 75,
        L = 76,
        M = 77,
        N = 78,
        O = 79,
        P = 80,
        Q = 81,
        R = 82,
        S = 83,
        T = 84,
        U = 85,
        V = 86,
        W = 87,
        X = 88,
        Y = 89,
        Z = 90,
        Any = 91,
        Empty = 92,
        None = 93,
    }
}
