/*
 * Checks the address rules of UriPolicy and the sizing arithmetic of DisplaySizing against fixed
 * inputs, without opening any window.
 */
using System.Drawing; using Xunit; namespace RiseAlien.Windows;
public class UriPolicyTests{readonly UriPolicy policy=new(new("https://game.test:8443/play/"));
[Fact] public void GameAddressesShareTheHomeOrigin(){Assert.True(policy.IsGame("https://game.test:8443/other?page=2"));Assert.False(policy.IsGame("https://game.test:9443/play/"));Assert.False(policy.IsGame("https://other.test:8443/play/"));Assert.False(policy.IsGame("http://game.test:8443/play/"));Assert.False(policy.IsGame(null));Assert.False(policy.IsGame("not an address"));}
[Fact] public void OnlyAbsoluteHttpsIsExternal(){Assert.True(UriPolicy.IsExternal("https://example.org/page"));Assert.False(UriPolicy.IsExternal("http://example.org/page"));Assert.False(UriPolicy.IsExternal("javascript:alert(1)"));Assert.False(UriPolicy.IsExternal("page/next"));}}
public class DisplaySizingTests{readonly Rectangle workingArea=new(100,50,3000,1800);
/// <summary>
/// With multiplier 2 the window is 2560 × 1600, centred at 100+(3000−2560)/2=320 and
/// 50+(1800−1600)/2=150, while multiplier 4 asks for 5120 wide and falls back to the whole area.
/// </summary>
[Fact] public void WindowBoundsFitTheWorkingArea(){Assert.Equal(workingArea,DisplaySizing.WindowBounds(workingArea,0));Assert.Equal(new Rectangle(320,150,2560,1600),DisplaySizing.WindowBounds(workingArea,2));Assert.Equal(workingArea,DisplaySizing.WindowBounds(workingArea,4));}
/// <summary>
/// 3840 at 144 dpi is 2560 logical pixels, 1.333 of 1920, floored to the quarter 1.25, and 10000 at
/// 96 dpi gives 5.2, which is capped at 3.
/// </summary>
[Theory,InlineData(1920,96,1),InlineData(3840,96,2),InlineData(3840,144,1.25),InlineData(10000,96,3)]
public void InterfaceZoomFollowsLogicalWidth(int width,int dpi,double zoom)=>Assert.Equal(zoom,DisplaySizing.InterfaceZoom(width,dpi));}
