/*
 * Hosts the game in a WinForms window wrapped around a WebView2 control, with a toolbar for going
 * back, reconnecting, fullscreen, display presets, help, licenses and update checks. The
 * constructor only builds controls, and the browser itself is created in Initialize once the form
 * is shown. Initialize locks down browser settings, wires the navigation, permission and failure
 * handlers, injects a startup script built from embedded assets and then opens the policy's home
 * address. Every navigation, frame and new-window request is checked against UriPolicy, and a
 * recovery panel covers the browser whenever loading fails. The initialized and broken flags
 * decide which toolbar actions, zoom changes and retry behaviours are allowed.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System; using System.Diagnostics; using System.IO; using System.Threading.Tasks; using System.Windows.Forms;
using System.Collections.Generic; using System.Text.Json; namespace RiseAlien.Windows;
/// <summary>
/// The content panel holds both the browser and the recovery panel, so BringToFront can lay
/// recovery over the game. windowSizes maps each preset multiplier to its menu item, which lets
/// ApplyWindowSize move the check mark.
/// </summary>
sealed class GameWindow:Form{readonly UriPolicy policy;readonly string dataFolder;readonly WebView2 web=new() {Dock=DockStyle.Fill,DefaultBackgroundColor=System.Drawing.Color.FromArgb(12,30,40)};readonly Panel content=new() {Dock=DockStyle.Fill};readonly ToolStrip toolbar=new() {GripStyle=ToolStripGripStyle.Hidden,BackColor=System.Drawing.Color.FromArgb(18,42,54),ForeColor=System.Drawing.Color.White,Padding=new(5,3,5,3)};readonly ToolStripLabel status=new() {Text="Connecting…",Alignment=ToolStripItemAlignment.Right};readonly ToolStripDropDownButton displayMenu=new("Display");readonly Dictionary<int,ToolStripMenuItem> windowSizes=[];readonly Panel recovery=new() {Dock=DockStyle.Fill,BackColor=System.Drawing.Color.FromArgb(12,30,40)};readonly Label recoveryText=new() {AutoSize=false,Dock=DockStyle.Fill,TextAlign=System.Drawing.ContentAlignment.MiddleCenter,ForeColor=System.Drawing.Color.FromArgb(220,234,239),Font=new("Segoe UI",15F),Padding=new(40)};readonly Button retry=new() {Text="Reconnect",Dock=DockStyle.Bottom,Height=52,FlatStyle=FlatStyle.Flat,BackColor=System.Drawing.Color.FromArgb(24,113,104),ForeColor=System.Drawing.Color.White};
/// <summary>
/// initializing blocks overlapping Initialize runs, and initialized becomes true only after the
/// startup script is registered. broken marks a dead browser process, after which retry restarts
/// the application. currentNavigation holds the id of the latest allowed navigation, and a
/// manualZoom of 0 means automatic zoom.
/// </summary>
bool initializing,initialized,fullscreen,closing,broken;FormWindowState previousState;System.Drawing.Rectangle previousBounds;ulong currentNavigation;double manualZoom;
internal GameWindow(UriPolicy policy,string dataFolder){this.policy=policy;this.dataFolder=dataFolder;Text="Rise of the Alien · Windows preview 0.3.2";ClientSize=new(1280,800);MinimumSize=new(680,450);StartPosition=FormStartPosition.Manual;BackColor=web.DefaultBackgroundColor;
using(var icon=Resource("game.ico"))this.Icon=new(icon);
toolbar.Items.Add(Button("← Back",async()=>await GoBack()));toolbar.Items.Add(Button("Reconnect",Reload));toolbar.Items.Add(Button("Fullscreen · F11",()=>SetFullscreen(!fullscreen)));
// Multiplier 0 asks DisplaySizing for a window that fits the display. The other values are passed
// unchanged to DisplaySizing.WindowBounds through ApplyWindowSize.
var scaleChoices=new[]{(0,"Fit this display · Auto"),(2,"Window 2× · 2,560 × 1,600"),(4,"Window 4× · 5,120 × 3,200 · fit if larger")};
foreach(var (scale,label) in scaleChoices){var item=new ToolStripMenuItem(label);item.Click+=(_,_)=>ApplyWindowSize(scale);windowSizes[scale]=item;displayMenu.DropDownItems.Add(item);}
// Each item stores its factor in manualZoom and reapplies the zoom. For example, choosing 150%
// sets ZoomFactor to 1.5, while choosing Auto stores 0 so ApplyInterfaceScale falls back to
// DisplaySizing.InterfaceZoom.
displayMenu.DropDownItems.Add(new ToolStripSeparator());var zoomMenu=new ToolStripMenuItem("Interface size");foreach(var (z,label) in new[] {(0D,"Auto · resolution + Windows scaling"),(1D,"100%"),(1.25,"125%"),(1.5,"150%"),(1.75,"175%"),(2D,"200%"),(2.5,"250%"),(3D,"300%")}){var item=new ToolStripMenuItem(label);item.Click+=(_,_)=>{manualZoom=z;ApplyInterfaceScale();};zoomMenu.DropDownItems.Add(item);}displayMenu.DropDownItems.Add(zoomMenu);
toolbar.Items.Add(displayMenu);
toolbar.Items.Add(Button("Help",ShowHelp));toolbar.Items.Add(Button("Licenses",ShowLicenses));toolbar.Items.Add(Button("Check updates",async()=>await CheckUpdates()));toolbar.Items.Add(status);
recovery.Controls.Add(recoveryText);recovery.Controls.Add(retry);content.Controls.Add(web);content.Controls.Add(recovery);Controls.Add(content);Controls.Add(toolbar);
// Retry has three outcomes. After a process crash it restarts the application, after a failed
// start it tries Initialize again, and otherwise it navigates back to the home address.
retry.Click+=async(_,_)=>{if(broken)Application.Restart();else if(!initialized)await Initialize();else web.CoreWebView2.Navigate(policy.Home.AbsoluteUri);};recoveryText.Text="RISE OF THE ALIEN\n\nOpening your next chapter…";retry.Visible=false;
// Load sizes the window to fit the screen under the cursor before it appears, and the browser
// starts on Shown, once the form is on screen. The DPI rescale goes through BeginInvoke, so it
// runs after the current DPI-change handling has finished.
Load+=(_,_)=>ApplyWindowSize(0,Screen.FromPoint(Cursor.Position));Shown+=async(_,_)=>await Initialize();Resize+=(_,_)=>web.Visible=WindowState!=FormWindowState.Minimized;ResizeEnd+=(_,_)=>ApplyInterfaceScale();DpiChanged+=(_,_)=>BeginInvoke(new System.Action(ApplyInterfaceScale));FormClosing+=ConfirmClose;}
ToolStripButton Button(string text,System.Action action){var b=new ToolStripButton(text);b.Margin=new(3,0,9,0);b.Click+=(_,_)=>action();return b;}
/// <summary>
/// Assets are embedded under the namespace prefix, and a missing one throws. Inside Initialize,
/// that exception ends in the general catch and shows the start-failure message.
/// </summary>
static Stream Resource(string name) => System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RiseAlien.Windows.Assets." + name) ?? throw new InvalidOperationException("A client asset is missing.");
/// <summary>
/// A failed attempt leaves initialized false and finally clears initializing, so Reconnect can call
/// Initialize again. The data folder is created before the environment uses it as the browser
/// profile.
/// </summary>
async Task Initialize(){if(initializing||initialized)return;initializing=true;try{Directory.CreateDirectory(dataFolder);var environment=await CoreWebView2Environment.CreateAsync(userDataFolder:dataFolder,options:new CoreWebView2EnvironmentOptions());await web.EnsureCoreWebView2Async(environment);var core=web.CoreWebView2;var settings=core.Settings;
// Host objects, web messages, autofill, dev tools, context menus, browser shortcuts and built-in
// zoom are all switched off, so ZoomFactor is changed only through ApplyInterfaceScale. A client
// token is appended to the default user agent.
settings.AreHostObjectsAllowed=false;settings.IsWebMessageEnabled=false;settings.IsPasswordAutosaveEnabled=false;settings.IsGeneralAutofillEnabled=false;settings.AreDevToolsEnabled=false;settings.AreDefaultContextMenusEnabled=false;settings.AreBrowserAcceleratorKeysEnabled=false;settings.IsZoomControlEnabled=false;settings.IsPinchZoomEnabled=false;settings.IsStatusBarEnabled=false;settings.UserAgent=settings.UserAgent+" RiseAlienWindows/0.3.2";core.Profile.PreferredColorScheme=CoreWebView2PreferredColorScheme.Dark;
// Subframes outside the game are cancelled, with the single exception of about:blank.
core.NavigationStarting+= NavigationStarting;core.FrameNavigationStarting+=(_,e)=>{if(!policy.IsGame(e.Uri)&&e.Uri!="about:blank")e.Cancel=true;};core.NavigationCompleted+= NavigationCompleted;
// No popup window is ever created. User-initiated game links load in this window, other
// user-initiated links go to OpenExternal, and requests not started by the user are dropped.
core.NewWindowRequested+=(_,e)=>{e.Handled=true;if(policy.IsGame(e.Uri)&&e.IsUserInitiated)core.Navigate(e.Uri);else if(e.IsUserInitiated)OpenExternal(e.Uri);};core.PermissionRequested+= PermissionRequested;core.DownloadStarting+=(_,e)=>e.Cancel=true;
core.ServerCertificateErrorDetected+=(_,e)=>{e.Action=CoreWebView2ServerCertificateErrorAction.Cancel;ShowRecovery("The secure connection could not be verified.\nCheck your connection and Windows date, then reconnect.");};
// Only these three failure kinds mark the client broken and switch retry to a full restart. Other
// failure kinds are ignored here.
core.ProcessFailed+=(_,e)=>{if(e.ProcessFailedKind is CoreWebView2ProcessFailedKind.RenderProcessExited or CoreWebView2ProcessFailedKind.BrowserProcessExited or CoreWebView2ProcessFailedKind.RenderProcessUnresponsive){broken=true;retry.Text="Restart client";ShowRecovery("The game renderer stopped.\nRestart the client to reconnect to your saved account.");}};
core.ContainsFullScreenElementChanged+=(_,_)=>SetFullscreen(core.ContainsFullScreenElement);
core.LaunchingExternalUriScheme+=(_,e)=>e.Cancel=true;core.ScreenCaptureStarting+=(_,e)=>e.Cancel=true;
core.DocumentTitleChanged+=(_,_)=>{};
// These shortcuts work while the browser has focus. Each action is queued with BeginInvoke so it
// runs after the key event has returned.
web.KeyDown+=(_,e)=>{if(e.KeyCode==Keys.F11){e.Handled=e.SuppressKeyPress=true;BeginInvoke(new System.Action(()=>SetFullscreen(!fullscreen)));}else if(e.KeyCode==Keys.Escape&&fullscreen){e.Handled=e.SuppressKeyPress=true;BeginInvoke(new System.Action(()=>SetFullscreen(false)));}else if(e.KeyCode==Keys.F5||(e.Control&&e.KeyCode==Keys.R)){e.Handled=e.SuppressKeyPress=true;BeginInvoke(new System.Action(Reload));}else if(e.Alt&&e.KeyCode==Keys.Left||e.KeyCode==Keys.BrowserBack){e.Handled=e.SuppressKeyPress=true;BeginInvoke(new System.Action(async()=>await GoBack()));}};
using var reader=new StreamReader(Resource("app-shell.js"));using var desktopReader=new StreamReader(Resource("desktop.css"));using var flagStream=Resource("TwemojiCountryFlags.woff2");using var flagBuffer=new MemoryStream();await flagStream.CopyToAsync(flagBuffer);var script=(await reader.ReadToEndAsync()).Replace("__TRUSTED_ORIGIN__",JsonSerializer.Serialize(policy.Home.GetLeftPart(UriPartial.Authority)),StringComparison.Ordinal);
var stylesheet=await desktopReader.ReadToEndAsync();
// The flag font is embedded in the script as base64 text made from the resource's bytes.
var startupScript=script.Replace("__DESKTOP_CSS__",JsonSerializer.Serialize(stylesheet),StringComparison.Ordinal).Replace("__FLAG_FONT__",JsonSerializer.Serialize(Convert.ToBase64String(flagBuffer.ToArray())),StringComparison.Ordinal);
// The script is registered before the first Navigate, so it also runs on the first document.
// initialized is set before ApplyInterfaceScale because that method changes zoom only once
// initialized is true.
await core.AddScriptToExecuteOnDocumentCreatedAsync(startupScript);initialized=true;ApplyInterfaceScale();core.Navigate(policy.Home.AbsoluteUri);}catch(WebView2RuntimeNotFoundException){ShowRecovery("Microsoft Edge WebView2 Runtime is needed.\nInstall the free Evergreen Runtime from Microsoft, then reopen the game.\nHelp → WebView2 download.");}catch(Exception){ShowRecovery("The Windows client could not start.\nClose other copies of the client, then retry. If this continues, check WebView2 in Help.");}finally{initializing=false;}}
/// <summary>
/// Non-game navigations are cancelled. They are offered to the system browser only when the user
/// started them and they are not redirects, so a server redirect cannot open an external page.
/// </summary>
void NavigationStarting(object? sender,CoreWebView2NavigationStartingEventArgs e){if(!policy.IsGame(e.Uri)){e.Cancel=true;if(e.IsUserInitiated&&!e.IsRedirected)OpenExternal(e.Uri);return;}currentNavigation=e.NavigationId;status.Text="Connecting…";if(recovery.Visible){retry.Visible=false;recoveryText.Text="RISE OF THE ALIEN\n\nConnecting to your colony…";}}
/// <summary>
/// Completions from older navigations are ignored. A failure or an HTTP status of 400 or more shows
/// recovery, except when the navigation was cancelled, for example by a newer navigation or by
/// NavigationStarting.
/// </summary>
void NavigationCompleted(object? sender,CoreWebView2NavigationCompletedEventArgs e){if(e.NavigationId!=currentNavigation)return;if(!e.IsSuccess||e.HttpStatusCode>=400){if(e.WebErrorStatus!=CoreWebView2WebErrorStatus.OperationCanceled)ShowRecovery("We could not reach the game.\nCheck your internet connection and reconnect.\nYour online progress is stored with your account.");return;}recovery.Visible=false;status.Text="Windows 0.3.2 · Online";}
void ShowRecovery(string message){recoveryText.Text=message;recovery.Visible=true;recovery.BringToFront();retry.Visible=true;status.Text="Disconnected";}
/// <summary>
/// The default answer is a denial that is not stored in the profile. Only microphone and
/// clipboard-read requests can be allowed, only when both the requesting address and the current
/// page belong to the game, and only after a dialog whose default button is No.
/// </summary>
void PermissionRequested(object? sender,CoreWebView2PermissionRequestedEventArgs e){e.State=CoreWebView2PermissionState.Deny;e.SavesInProfile=false;
if(!policy.IsGame(e.Uri) || !policy.IsGame(web.Source?.AbsoluteUri))return;
if(e.PermissionKind is not(CoreWebView2PermissionKind.Microphone or CoreWebView2PermissionKind.ClipboardRead))return;
var label=e.PermissionKind==CoreWebView2PermissionKind.Microphone?"Allow the game to use your microphone for this Guild voice recording?\n\nYou can deny this and keep playing.":"Allow the game to read your clipboard for this paste?";
if(MessageBox.Show(this,label,"Game permission",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)e.State=CoreWebView2PermissionState.Allow;}
/// <summary>
/// Only addresses accepted by UriPolicy.IsExternal reach the dialog, which shows just the host. The
/// link is opened through the Windows shell.
/// </summary>
void OpenExternal(string uri){if(!UriPolicy.IsExternal(uri))return;Uri target=new(uri);if(MessageBox.Show(this,"Open this HTTPS link in your browser?\n\n"+target.Host,"Leave the game window",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes){try{Process.Start(new ProcessStartInfo(target.AbsoluteUri){UseShellExecute=true});}catch{MessageBox.Show(this,"Windows could not open your browser.");}}}
/// <summary>
/// GoBack first offers the page's own back hook, and ExecuteScriptAsync returns JSON, so the
/// literal "true" means the page handled it. SetFullscreen returns early when nothing changes,
/// which ends the loop when exiting DOM fullscreen raises ContainsFullScreenElementChanged again.
/// Entering saves bounds and state and sets Normal before covering the full screen bounds.
/// </summary>
async Task GoBack(){if(!initialized||broken||!policy.IsGame(web.Source?.AbsoluteUri))return;try{if(await web.CoreWebView2.ExecuteScriptAsync("window.__riseWindowsBack?.()===true")=="true")return;if(web.CanGoBack)web.GoBack();}catch{ShowRecovery("Please reconnect to resume the game.");}}void Reload(){if(!initialized||broken)return;if(MessageBox.Show(this,"Reconnect to the game?\nUnsaved formation or placement edits will be discarded. Saved online progress remains.","Reconnect",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)web.Reload();}void SetFullscreen(bool value){if(fullscreen==value)return;fullscreen=value;if(value){previousBounds=Bounds;previousState=WindowState;WindowState=FormWindowState.Normal;FormBorderStyle=FormBorderStyle.None;Bounds=Screen.FromControl(this).Bounds;toolbar.Visible=false;}else{FormBorderStyle=FormBorderStyle.Sizable;Bounds=previousBounds;WindowState=previousState;toolbar.Visible=true;if(initialized&&policy.IsGame(web.Source?.AbsoluteUri))web.CoreWebView2.ExecuteScriptAsync("if(document.fullscreenElement)document.exitFullscreen().catch(()=>{});");}ApplyInterfaceScale();}
/// <summary>
/// Any fullscreen mode is left first. MinimumSize is lowered to the target when the target is
/// smaller than 680 × 450, so the minimum cannot enlarge the requested bounds.
/// </summary>
void ApplyWindowSize(int multiplier,Screen? screen=null){if(fullscreen)SetFullscreen(false);var target=DisplaySizing.WindowBounds((screen??Screen.FromControl(this)).WorkingArea,multiplier);MinimumSize=new(Math.Min(680,target.Width),Math.Min(450,target.Height));WindowState=FormWindowState.Normal;Bounds=target;foreach(var(scale,item) in windowSizes)item.Checked=scale==multiplier;ApplyInterfaceScale();}
/// <summary>
/// The percentage uses integer math on the device DPI, so 144 DPI shows 150%. Zoom is skipped until
/// the browser is initialized and while it is broken.
/// </summary>
void ApplyInterfaceScale(){if(IsDisposed)return;Screen display=Screen.FromControl(this);displayMenu.ToolTipText=$"Display {display.WorkingArea.Width:N0} × {display.WorkingArea.Height:N0} · Windows {DeviceDpi * 100 / 96}% · Window {Width:N0} × {Height:N0}";if(initialized&&!broken)web.ZoomFactor=manualZoom>0?manualZoom:DisplaySizing.InterfaceZoom(display.WorkingArea.Width,DeviceDpi);}
void ShowHelp(){if(MessageBox.Show(this,"Rise of the Alien · Windows preview 0.3.2\n\nF11: fullscreen · Esc: leave fullscreen\nAlt+Left: back · Ctrl+R: reconnect\nDisplay: Fit monitor or window 2× / 4×; larger presets fit your screen.\nInterface size: Auto considers screen resolution and Windows scaling.\n\nSign in with your existing public-game email and password.\nThis client has a separate login session from your browser.\nGame content updates automatically; native features need a new client.\nOffline notifications are not included in this Windows preview.\n\nOpen Microsoft's WebView2 download page?","Windows client help",MessageBoxButtons.YesNo,MessageBoxIcon.Information,MessageBoxDefaultButton.Button2)==DialogResult.Yes)OpenExternal("https://developer.microsoft.com/microsoft-edge/webview2/");}
/// <summary>
/// Only closes started by the user ask for confirmation, and closing prevents a second prompt
/// during the same close.
/// </summary>
void ConfirmClose(object? sender,FormClosingEventArgs e){if(closing||e.CloseReason!=CloseReason.UserClosing)return;if(MessageBox.Show(this,"Close Rise of the Alien?\nUnsaved edits will be discarded. Your account's online progress remains saved.","Leave game",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)!=DialogResult.Yes){e.Cancel=true;return;}closing=true;}
/// <summary>
/// The script returns true only when the page defines the update function, which it also calls. Any
/// other result shows the fallback message.
/// </summary>
async Task CheckUpdates(){if(!initialized||broken||!policy.IsGame(web.Source?.AbsoluteUri)){MessageBox.Show(this,"Connect to the game to check for app updates.","App updates");return;}if(await web.CoreWebView2.ExecuteScriptAsync("typeof window.__riseCheckClientUpdates==='function'?(window.__riseCheckClientUpdates(),true):false")!="true")MessageBox.Show(this,"Update checks need the companion game server update. You can still find available downloads on game-downloads.example.","App updates");}
/// <summary>
/// The license resource is optional, so a fallback text is shown when it is absent.
/// </summary>
void ShowLicenses(){using var dialog=new Form() {Text="Third-party licenses",Size=new(800,600),StartPosition=FormStartPosition.CenterParent,MinimizeBox=false,MaximizeBox=false};var text=new TextBox() {Multiline=true,ReadOnly=true,Dock=DockStyle.Fill,ScrollBars=ScrollBars.Vertical,Font=new("Segoe UI",10F)};using var stream=System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RiseAlien.Windows.Assets.licenses.txt");if(stream==null)text.Text="Build using build-windows.cmd to include the Microsoft runtime license notices.";else{using var reader=new StreamReader(stream);text.Text=reader.ReadToEnd();}dialog.Controls.Add(text);dialog.ShowDialog(this);}
/// <summary>
/// Handles the same shortcuts in the form's own key pipeline. Keys typed into the browser are
/// handled by the KeyDown handler set up in Initialize.
/// </summary>
protected override bool ProcessCmdKey(ref Message msg,Keys keyData){if(keyData==Keys.F11){SetFullscreen(!fullscreen);return true;}if(keyData==Keys.Escape&&fullscreen){SetFullscreen(false);return true;}if(keyData==(Keys.Alt|Keys.Left)){GoBack();return true;}return base.ProcessCmdKey(ref msg,keyData);}
protected override void Dispose(bool disposing){if(disposing)web.Dispose();base.Dispose(disposing);}
}
