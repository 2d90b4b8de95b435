// Runs when each document is created. Only pages of the trusted game origin get the flag font and the desktop styles.
(() => {
  if (location.origin !== __TRUSTED_ORIGIN__) return;
  const style = document.createElement("style");
  style.textContent = '@font-face{font-family:"Twemoji Country Flags";unicode-range:U+1F1E6-1F1FF;src:url(data:font/woff2;base64,' + __FLAG_FONT__ + ') format("woff2")}\n' + __DESKTOP_CSS__;
  document.documentElement.appendChild(style);
})();
