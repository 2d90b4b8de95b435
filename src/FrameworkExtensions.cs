/*
 * Supplies, as extension methods, a string Replace that takes a StringComparison and a
 * deconstruction of KeyValuePair.
 */
using System; using System.Collections.Generic; using System.Text; namespace RiseAlien.Windows;
/// <summary>
/// Members of newer .NET that .NET Framework 4.8 lacks.
/// </summary>
static class FrameworkExtensions{
/// <summary>
/// Each search resumes after the previous match, so inserted text is never searched again, and a
/// null newValue simply deletes the matches.
/// </summary>
internal static string Replace(this string text,string oldValue,string? newValue,StringComparison comparison){var result=new StringBuilder();int start=0,index;while((index=text.IndexOf(oldValue,start,comparison))>=0){result.Append(text,start,index-start).Append(newValue);start=index+oldValue.Length;}return result.Append(text,start,text.Length-start).ToString();}
internal static void Deconstruct<TKey,TValue>(this KeyValuePair<TKey,TValue> pair,out TKey key,out TValue value){key=pair.Key;value=pair.Value;}}
