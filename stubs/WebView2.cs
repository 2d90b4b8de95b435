// Plain stand-in for the WebView2 browser control, whose renderer (the Microsoft Edge WebView2 runtime) can't be had
// off Windows. It keeps a history, fetches each address with an HTTP GET and draws the address it shows and the zoom
// as plain text; it runs no page or script. Events for pages, popups, permissions and crashes are never raised here.
using Microsoft.Web.WebView2.Core; using System; using System.Collections.Generic; using System.Drawing; using System.Net.Http; using System.Threading.Tasks; using System.Windows.Forms;
#pragma warning disable CS0067
namespace Microsoft.Web.WebView2.WinForms{
class WebView2:Control{double zoomFactor=1;
internal Color DefaultBackgroundColor{get=>BackColor;set=>BackColor=value;}
internal CoreWebView2 CoreWebView2{get;private set;}=null!;
internal Uri? Source=>CoreWebView2?.Source;
internal bool CanGoBack=>CoreWebView2?.CanGoBack==true;
internal double ZoomFactor{get=>zoomFactor;set{zoomFactor=value;Invalidate();}}
/// <summary>
/// The environment argument is ignored and no browser process starts, whereas the real control
/// builds its renderer from the given environment.
/// </summary>
internal Task EnsureCoreWebView2Async(CoreWebView2Environment environment){CoreWebView2??=new(this);return Task.CompletedTask;}
internal void GoBack()=>CoreWebView2.GoBack();
internal void Reload()=>CoreWebView2.Reload();
protected override void OnPaint(PaintEventArgs e){base.OnPaint(e);e.Graphics.DrawString($"{Source}\nzoom {ZoomFactor:0.##}×",Font,Brushes.White,12,12);}}}
namespace Microsoft.Web.WebView2.Core{
/// <summary>
/// Ignores the user data folder and options, which the real CreateAsync uses to set up the browser
/// environment.
/// </summary>
class CoreWebView2Environment{internal static Task<CoreWebView2Environment> CreateAsync(string? userDataFolder=null,CoreWebView2EnvironmentOptions? options=null)=>Task.FromResult(new CoreWebView2Environment());}
class CoreWebView2EnvironmentOptions{}
class WebView2RuntimeNotFoundException:Exception{}
class CoreWebView2(WinForms.WebView2 view){static readonly HttpClient client=new();readonly List<Uri> history=[];int current=-1;ulong navigations;
internal CoreWebView2Settings Settings{get;}=new();
internal CoreWebView2Profile Profile{get;}=new();
internal List<string> DocumentScripts{get;}=[];
internal bool ContainsFullScreenElement=>false;
internal Uri? Source=>current<0?null:history[current];
internal bool CanGoBack=>current>0;
internal event EventHandler<CoreWebView2NavigationStartingEventArgs>? NavigationStarting,FrameNavigationStarting;
internal event EventHandler<CoreWebView2NavigationCompletedEventArgs>? NavigationCompleted;
internal event EventHandler<CoreWebView2NewWindowRequestedEventArgs>? NewWindowRequested;
internal event EventHandler<CoreWebView2PermissionRequestedEventArgs>? PermissionRequested;
internal event EventHandler<CoreWebView2DownloadStartingEventArgs>? DownloadStarting;
internal event EventHandler<CoreWebView2ServerCertificateErrorDetectedEventArgs>? ServerCertificateErrorDetected;
internal event EventHandler<CoreWebView2ProcessFailedEventArgs>? ProcessFailed;
internal event EventHandler<object>? ContainsFullScreenElementChanged,DocumentTitleChanged;
internal event EventHandler<CoreWebView2LaunchingExternalUriSchemeEventArgs>? LaunchingExternalUriScheme;
internal event EventHandler<CoreWebView2ScreenCaptureStartingEventArgs>? ScreenCaptureStarting;
/// <summary>
/// Scripts are only recorded in DocumentScripts and never run, whereas WebView2 runs each added
/// script whenever a new document is created.
/// </summary>
internal Task AddScriptToExecuteOnDocumentCreatedAsync(string javaScript){DocumentScripts.Add(javaScript);return Task.CompletedTask;}
/// <summary>
/// Always yields the string "null" without running anything, unlike WebView2, which runs the script
/// in the page and returns its result as JSON.
/// </summary>
internal Task<string> ExecuteScriptAsync(string javaScript)=>Task.FromResult("null");
internal void Navigate(string uri)=>Load(new(uri),current+1,true);
internal void GoBack()=>Load(history[current-1],current-1,false);
internal void Reload()=>Load(history[current],current,false);
/// <summary>
/// A navigation that is not cancelled becomes the current history entry; its completion comes back on the UI thread.
/// </summary>
async void Load(Uri uri,int entry,bool isNew){CoreWebView2NavigationStartingEventArgs starting=new() {Uri=uri.AbsoluteUri,NavigationId=++navigations};NavigationStarting?.Invoke(this,starting);if(starting.Cancel)return;
if(isNew){history.RemoveRange(entry,history.Count-entry);history.Add(uri);}current=entry;view.Invalidate();
CoreWebView2NavigationCompletedEventArgs completed=new() {NavigationId=starting.NavigationId};
try{using HttpRequestMessage request=new(HttpMethod.Get,uri);request.Headers.TryAddWithoutValidation("User-Agent",Settings.UserAgent);using var response=await client.SendAsync(request);completed.IsSuccess=true;completed.HttpStatusCode=(int)response.StatusCode;}
catch(Exception){completed.WebErrorStatus=CoreWebView2WebErrorStatus.CannotConnect;}
NavigationCompleted?.Invoke(this,completed);}}
class CoreWebView2Settings{internal bool AreHostObjectsAllowed{get;set;}internal bool IsWebMessageEnabled{get;set;}internal bool IsPasswordAutosaveEnabled{get;set;}internal bool IsGeneralAutofillEnabled{get;set;}internal bool AreDevToolsEnabled{get;set;}internal bool AreDefaultContextMenusEnabled{get;set;}internal bool AreBrowserAcceleratorKeysEnabled{get;set;}internal bool IsZoomControlEnabled{get;set;}internal bool IsPinchZoomEnabled{get;set;}internal bool IsStatusBarEnabled{get;set;}internal string UserAgent{get;set;}="Mozilla/5.0 (stand-in renderer)";}
class CoreWebView2Profile{internal CoreWebView2PreferredColorScheme PreferredColorScheme{get;set;}}
enum CoreWebView2PreferredColorScheme{Dark}
class CoreWebView2NavigationStartingEventArgs:EventArgs{internal string Uri{get;set;}="";internal ulong NavigationId{get;set;}internal bool IsUserInitiated{get;set;}internal bool IsRedirected{get;set;}internal bool Cancel{get;set;}}
class CoreWebView2NavigationCompletedEventArgs:EventArgs{internal ulong NavigationId{get;set;}internal bool IsSuccess{get;set;}internal int HttpStatusCode{get;set;}internal CoreWebView2WebErrorStatus WebErrorStatus{get;set;}}
enum CoreWebView2WebErrorStatus{Unknown,CannotConnect,OperationCanceled}
class CoreWebView2NewWindowRequestedEventArgs:EventArgs{internal string Uri{get;set;}="";internal bool IsUserInitiated{get;set;}internal bool Handled{get;set;}}
class CoreWebView2PermissionRequestedEventArgs:EventArgs{internal string Uri{get;set;}="";internal CoreWebView2PermissionKind PermissionKind{get;set;}internal CoreWebView2PermissionState State{get;set;}internal bool SavesInProfile{get;set;}}
enum CoreWebView2PermissionKind{Microphone,ClipboardRead}
enum CoreWebView2PermissionState{Allow,Deny}
class CoreWebView2DownloadStartingEventArgs:EventArgs{internal bool Cancel{get;set;}}
class CoreWebView2ServerCertificateErrorDetectedEventArgs:EventArgs{internal CoreWebView2ServerCertificateErrorAction Action{get;set;}}
enum CoreWebView2ServerCertificateErrorAction{Cancel}
class CoreWebView2ProcessFailedEventArgs:EventArgs{internal CoreWebView2ProcessFailedKind ProcessFailedKind{get;set;}}
enum CoreWebView2ProcessFailedKind{BrowserProcessExited,RenderProcessExited,RenderProcessUnresponsive}
class CoreWebView2LaunchingExternalUriSchemeEventArgs:EventArgs{internal bool Cancel{get;set;}}
class CoreWebView2ScreenCaptureStartingEventArgs:EventArgs{internal bool Cancel{get;set;}}}
