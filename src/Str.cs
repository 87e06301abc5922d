/*
 * Holds two search error texts, each passed through Kernel._ again on every read.
 */
using UnityEngine;
using TALROVEX;

public static class Str {
    public static string SearchUnknownErrorTitle { get { return Kernel._("Unknown error"); } }
    
    public static string SearchUnknownErrorMessage { get { return Kernel._("Please check your search and try again"); } }
}
