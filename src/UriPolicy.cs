using System; namespace RiseAlien.Windows;
/// <summary>
/// Game addresses share the scheme, host and port of Home.
/// </summary>
sealed class UriPolicy(Uri home){internal Uri Home{get;}=home;
internal bool IsGame(string? uri)=>Uri.TryCreate(uri,UriKind.Absolute,out var target)&&target.GetLeftPart(UriPartial.Authority)==Home.GetLeftPart(UriPartial.Authority);
internal static bool IsExternal(string uri)=>Uri.TryCreate(uri,UriKind.Absolute,out var target)&&target.Scheme==Uri.UriSchemeHttps;}
