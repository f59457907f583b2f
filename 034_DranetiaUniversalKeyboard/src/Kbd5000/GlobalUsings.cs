// The KBD5000 modules name the key table both as KbdControls and as Kbd5000.KbdControls; inside
// this namespace Kbd5000 is the keyboard class, so the table is nested in it and this alias gives
// the short name.
global using KbdControls = Dranetia.UniversalKeyboard.Kbd5000.Kbd5000.KbdControls;
