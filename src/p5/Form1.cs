/*
 * A touch-driven calculator that draws its own display and keypad from skin images instead of
 * using controls. Form1_Load picks layout metrics from the screen resolution, reads settings from
 * the registry, lists the skins, loads the skin bitmaps through skinload and creates the
 * off-screen frame that every drawing path composes into before copying it to the form. A tap is
 * mapped to a 5×5 keypad cell, which draws the pressed image and calls buttonpress; buttonpress
 * edits the shared text state gs, us and ds and the pending operation curact, and count applies
 * that operation. The skin, the exit confirmation and the backlight timer are kept as string
 * values under one registry key and rewritten whenever their menu items change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using IImaging;

namespace p5
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Folder of the running assembly; all skin paths are built from it by appending "/skins".
        /// </summary>
        string curdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Flags passed to SetSystemPowerState by the timer: POWER_STATE_ON as the state flags and
        /// POWER_FORCE as the options.
        /// </summary>
        private const uint POWER_STATE_ON = 0x00010000;
        private const uint POWER_FORCE = 0x00001000;
        private const uint POWER_NAME = 0x00000001;
        /// <summary>
        /// buttons and buttons_p are the keypad in its normal and pressed look, and display is the
        /// area above it. screen is the off-screen frame: everything is drawn into it through buf,
        /// then the whole frame is copied to the form through fon.
        /// </summary>
        Bitmap buttons, buttons_p, display,screen;
        /// <summary>
        /// fon draws straight onto the form and is created once in Form1_Load; buf draws into
        /// screen.
        /// </summary>
        Graphics fon, buf;
        /// <summary>
        /// gs is the number being typed or the last result, drawn largest; us is the first operand
        /// followed by its operator sign, such as "12+"; ds is the last second operand followed by
        /// "=" or "%=". screenwidth and screenheight are kept as text and converted each time they
        /// are used.
        /// </summary>
        string gs, us, ds, skin, fontcolor, decimalsep, screenwidth, screenheight, skinres;
        /// <summary>
        /// Pending operation: 0 none, 1 plus, 2 minus, 3 multiply, 4 divide, 5 power. Operator keys
        /// set it; count and the percent key read it.
        /// </summary>
        int curact;
        /// <summary>
        /// Memory register; the value 0 also means empty, so mr ignores it.
        /// </summary>
        double mem;
        /// <summary>
        /// Text colour, built by skinload from the first line of the skin's ini file.
        /// </summary>
        SolidBrush gbrush;
        /// <summary>
        /// Layout in pixels, set per resolution in Form1_Load: buttonsup is the top of the keypad
        /// (and height of the display image), buttonwidth and buttonheigt one key cell, the *fontup
        /// values the y of each text line, usescreenheigt the frame height, and displaycorner the
        /// text margin on each side.
        /// </summary>
        int buttonsup, buttonheigt, buttonwidth, gfontsize, ufontsize, usescreenheigt, gfontup, ufontup, dfontup, displaycorner;
        /// <summary>
        /// Command passed to ShowWindow by the minimise menu item.
        /// </summary>
        private const int SW_MINIMIZE =6;
        /// <summary>
        /// Native power call in coredll.dll, used only by the backlight timer.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern uint SetSystemPowerState(string pwsSystemState, uint StateFlags, uint Options);
        [DllImport("coredll.dll")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// Only builds the menus and the timer; the drawing state and settings are set up later in
        /// Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the layout metrics are needed by skinload to size the bitmaps, and
        /// the frame bitmap and buf must exist before the first paint or tap.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            screenheight = Convert.ToString(Screen.PrimaryScreen.Bounds.Height);
            screenwidth = Convert.ToString(Screen.PrimaryScreen.Bounds.Width);
            // The key is "WxH_". A resolution that is not listed takes the 240x320 layout, 240 px wide.
            skinres = (screenwidth + "x" + screenheight + "_");
            // Each layout fills a 5×5 keypad exactly below the display: for 240x320 it is 5 × 37 =
            // 185 px high from y 83, ending at 268, and 5 × 48 = 240 px wide.
            switch (skinres)
            {
                case "240x320_":
                default:
                    screenwidth = "240";
                    buttonsup = 83;
                    buttonheigt = 37;
                    buttonwidth = 48;
                    gfontsize = 24;
                    ufontsize = 12;
                    ufontup = 3;
                    dfontup = 20;
                    gfontup = 40;
                    usescreenheigt = 268;
                    displaycorner = 5;
                    break;
                // 108 + 5 × 48 = 348, so the keypad ends at the frame height.
                case "240x400_":
                    buttonsup = 108;
                    buttonheigt = 48;
                    buttonwidth = 48;
                    gfontsize = 30;
                    ufontsize = 16;
                    ufontup = 5;
                    dfontup = 30;
                    gfontup = 60;
                    usescreenheigt = 348;
                    displaycorner = 5;
                    break;
                // 166 + 5 × 74 = 536, and 5 × 96 = 480 px of width.
                case "480x640_":
                    buttonsup = 166;
                    buttonheigt = 74;
                    buttonwidth = 96;
                    gfontsize = 28;
                    ufontsize = 16;
                    ufontup = 4;
                    dfontup = 44;
                    gfontup = 78;
                    usescreenheigt = 536;
                    displaycorner = 10;
                    break;
                // 216 + 5 × 96 = 696, the frame height for this layout.
                case "480x800_":
                    buttonsup = 216;
                    buttonheigt = 96;
                    buttonwidth = 96;
                    gfontsize = 32;
                    ufontsize = 20;
                    ufontup = 6;
                    dfontup = 56;
                    gfontup = 106;
                    usescreenheigt = 696;
                    displaycorner = 10;
                    break;
            }
            // Created once and reused for every later draw onto the form.
            fon = this.CreateGraphics();
            decimalsep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // An empty gs or us means that line holds nothing; many keys test for "" rather than
            // for a number.
            gs = ""; us = ""; ds = "";
            curact = 0;//активное действие
            // CreateSubKey opens the key or creates it; every setting below is stored as a string.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Brivilin project");
            // A missing Skin value is written as "Default", so it exists on later starts.
            if (rk.GetValue("Skin")!=null)
            {
                skin = Convert .ToString (rk.GetValue("Skin"));
            }
            else
            {
                rk.SetValue("Skin", "Default");
                skin = "Default";
            }
            // Only the text "1" turns confirmation on; a missing value defaults to on and is
            // written as "1".
            if (rk.GetValue("Exitconfirm") != null)
            {
                if (Convert.ToString(rk.GetValue("Exitconfirm")) == "1")
                {
                    menuItem8.Checked = true;
                }
                else
                {
                    menuItem8.Checked = false;
                }
            }
            else
            {
                rk.SetValue("Exitconfirm", "1");
                menuItem8.Checked = true;

            }
            // Unlike the other settings, a missing Keepbacklight is not written and the timer
            // stays off; it starts only for the text "1".
            if (rk.GetValue("Keepbacklight") != null)
            {
                if (Convert.ToString(rk.GetValue("Keepbacklight")) == "1")
                {
                    menuItem10.Checked = true;
                    tbacklight.Enabled = true;
                }
            }
            rk.Close();
            //Подгружаем доступные скины

            DirectoryInfo folder = new DirectoryInfo(curdir+"/skins");
            // Without a skins folder the menu gets no skin items and the skin name falls back to
            // "Default".
            if (folder.Exists)
            {
                // One Skin submenu item per .ini file; the file name without its extension is the
                // skin name.
                string[] files = Directory.GetFiles(curdir + "/skins", "*.ini");
                for (int i = 0; i <= files.Length - 1; i++)
                {
                    MenuItem tm = new MenuItem();
                    int lastslash = 0;
                    // This finds the position of the last slash so that only the file name is
                    // kept.
                    for (int j = 1;  j <= files[i].Length - 1; j++)
                    {
                        if (files[i][j] == '/')
                        {
                            lastslash = j;
                        }
                    }
                    // For a file "Default.ini" (11 characters), nam is "Default.ini" and Remove(7,
                    // 4) below leaves "Default".
                    string nam = files[i].Remove(0, lastslash + 1);
                    // The item matching the saved skin starts checked.
                    if (nam.Remove(nam.Length-4,4) == skin)
                    {
                        tm.Checked = true;
                    }
                    tm.Text = nam.Remove(nam.Length-4,4);
                    // Every skin item shares one handler, which reads the skin name from the
                    // item's Text.
                    tm.Click += new EventHandler(menuitem_Click);
                    menuItem5.MenuItems.Add(tm);
                }
            }
            else
            {
                skin = "Default";
            }
            
            // Loads the images for the chosen skin before the frame exists, so the first paint has
            // all three bitmaps.
            skinload();
            // The frame is screenwidth × usescreenheigt, such as 240 × 268, which matches the
            // form's client size set in InitializeComponent.
            screen = new Bitmap(Convert.ToInt32(screenwidth), usescreenheigt);
            buf = Graphics.FromImage(screen);

        }
        /// <summary>
        /// Switches to the clicked skin: it unchecks the item named like the current skin, checks
        /// the clicked one, reloads the images and saves the name. This method itself draws
        /// nothing.
        /// </summary>
        private void menuitem_Click(object sender, EventArgs e)
        {
            for ( int i = 0; i < menuItem5.MenuItems.Count; i++)
                {
                if (menuItem5.MenuItems[i].Text == skin) { menuItem5.MenuItems[i].Checked = false; 
                }
                }
                skin = ((MenuItem)sender).Text;
                ((MenuItem)sender).Checked = true;
            // skinload may change skin to "Default" when files are missing, so the value saved
            // below is whatever skinload settled on.
            skinload();
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Brivilin project");
            rk.SetValue("Skin", skin);
            rk.Close();

        }
        /// <summary>
        /// Loads the three bitmaps and the text colour for the current skin, scaled to the current
        /// layout. Called by Form1_Load and on each skin change.
        /// </summary>
        private void skinload()
        {
            string[] files = Directory.GetFiles(curdir + "/skins");
            // All four files are compared as whole path strings; if any one is absent the skin
            // becomes "Default", whose files are not checked.
            if (!(files.Contains(curdir + "/skins/" + skin + "_buttons.png")) || !(files.Contains(curdir + "/skins/" + skin + "_buttons_p.png")) || !(files.Contains(curdir + "/skins/" + skin + "_display.png")) || !(files.Contains(curdir + "/skins/" + skin + ".ini")))
            {
                skin = "Default";
            }
            // The keypad images span the full width and the height below the display, such as 240
            // × (268 − 83) = 240 × 185 for 240x320.
            buttons = LoadResizedBitmap(curdir + "/skins/" + skin + "_buttons.png",Convert.ToInt16(screenwidth), usescreenheigt - buttonsup);
            buttons_p = LoadResizedBitmap(curdir + "/skins/" + skin + "_buttons_p.png", Convert.ToInt16(screenwidth), usescreenheigt - buttonsup);
            // The display image is full width and buttonsup high, such as 240 × 83.
            display = LoadResizedBitmap(curdir + "/skins/" + skin + "_display.png",Convert.ToInt16(screenwidth) , buttonsup);
            gbrush = new SolidBrush(System.Drawing.Color.FromArgb(65, 65, 73));
            // Only the first line of the ini file is read; it must be a colour written as three
            // decimal numbers split by commas.
            StreamReader reader = new StreamReader(curdir + "/skins/" + skin +".ini");
            fontcolor = reader.ReadLine();
            reader.Close();
            int r, g, b;
            int[] n= new int[2];
            int cn = 0;
            string tmp = "";
            // Records the index of the first and second comma; the loop starts at 1 since a comma
            // cannot stand first before a number.
            for (int i = 1; i <= fontcolor.Length - 1; i++)
            {
                if (fontcolor[i] == ',')
                {
                    n[cn] = i; cn++;
                }
            }
            // Worked example for "65,65,73": n = {2, 5}. r comes from "65". tmp is "65,65", which
            // gives g = 65. b comes from the text after index 5, which is "73".
            r = Convert.ToInt32(fontcolor.Remove(n[0], fontcolor.Length - n[0]));
            tmp = fontcolor.Remove(n[1], fontcolor.Length - n[1] );
            g = Convert.ToInt32(tmp.Remove( 0, n[0]+1));
             b = Convert.ToInt32(fontcolor.Remove( 0, n[1]+1 ));                   
            // Replaces the brush set above with the skin's own colour.
            gbrush = new SolidBrush(System.Drawing.Color.FromArgb(r, g, b));
        }

        /// <summary>
        /// Загрузить картинку из файла, задав размер
        /// </summary>
        /// <param name="path">Путь к картинке</param>
        /// <param name="width">Ширина</param>
        /// <param name="height">Высота</param>
        public Bitmap LoadResizedBitmap(string path, int width, int height)
        {
            //Создаём объект фабрики
            IImagingFactory imageFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            //Создаём картинку
            IImage source;
            // Decodes the image file through the imaging factory created above.
            imageFactory.CreateImageFromFile(path, out source);
            //Создаём битмап
            IBitmapImage bitmap = null;
            // Scales the decoded image to exactly width × height with bicubic interpolation, in
            // 24-bit RGB.
            imageFactory.CreateBitmapFromImage(source, Convert.ToUInt32 (width), Convert.ToUInt32 (height), PixelFormatID.PixelFormat24bppRGB, InterpolationHint.InterpolationHintBicubic, out bitmap);
            //Конвертируем в старый и привычный формат битмапа
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
            IImaging.BitmapData bitmapData;
            // Locks the scaled native bitmap for reading so its pixel bytes can be copied.
            bitmap.LockBits(ref rect, (UInt32)ImageLockMode.ImageLockModeRead, PixelFormatID.PixelFormatUndefined, out bitmapData);
            System.Drawing.Imaging.BitmapData bitmapDataT;
            // A managed bitmap of the same size and the same 24-bit format, so the byte layout of
            // a row matches the source.
            Bitmap managedBitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bitmapDataT = managedBitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // The buffer is source stride × height bytes and is written to the destination in one
            // block; a 240-pixel row holds 240 × 3 = 720 bytes.
            Byte[] pixels = new byte[bitmapData.Stride * bitmapData.Height];
            Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
            Marshal.Copy(pixels, 0, bitmapDataT.Scan0, pixels.Length);
            // Both bitmaps are unlocked before the managed copy is returned.
            bitmap.UnlockBits(ref bitmapData);
            managedBitmap.UnlockBits(bitmapDataT);

            return managedBitmap;
        }
        /// <summary>
        /// Redraws the whole frame regardless of the clip area: display image, keypad, the three
        /// text lines, then one copy to the form.
        /// </summary>
        protected override void OnPaint(PaintEventArgs ee)
        {
            // The display image must be drawn first because fontresize draws text over it without
            // clearing.
            buf.DrawImage(display, 0, 0);
            buf.DrawImage(buttons, 0, buttonsup);
            fontresize();
            fon.DrawImage(screen, 0, 0);
        }
        /// <summary>
        /// Draws us, ds and gs into the frame, each right-aligned with its right edge displaycorner
        /// px from the right border. Each line's font shrinks one point at a time until the text
        /// fits in screenwidth − 2 × displaycorner px, such as 240 − 10 = 230 px.
        /// </summary>
        public void fontresize()
        {
            Font fgs = new Font("Tahoma", gfontsize, FontStyle.Bold);
            Font fus = new Font("Tahoma", ufontsize, FontStyle.Bold);
            // gs is first measured at the layout's size; only if it is too wide does the loop
            // restart at 30 points and count down.
            SizeF f = fon.MeasureString(gs, fgs);
            // Fallback start sizes are fixed: 30 points for gs and 16 for us and ds, whatever the
            // layout.
            int s = 30;
            while ( f.Width>( Convert.ToInt32(screenwidth)-displaycorner*2) )
            {
                fgs.Dispose();
                fgs = new Font("Tahoma", s,FontStyle.Bold);
                s--;
                f = fon.MeasureString(gs, fgs);
            }
            // x = screenwidth − displaycorner − text width, so a 100 px wide gs on a 240 px screen
            // starts at 240 − 5 − 100 = 135.
            buf.DrawString(gs, fgs, gbrush, Convert.ToInt32(screenwidth)-displaycorner-f.Width, gfontup);
            // ds is measured with fus after the us loop, so it starts from whatever size us ended
            // at before its own loop resets to 16.
            f = buf.MeasureString(us, fus);
            s = 16;
            while (f.Width > (Convert.ToInt32(screenwidth) - displaycorner*2))
            {
                fus.Dispose();
                fus = new Font("Tahoma", s, FontStyle.Bold);
                s--;
                f = fon.MeasureString(us, fus);
            }
            buf.DrawString(us, fus, gbrush, Convert.ToInt32(screenwidth)-displaycorner-f.Width,ufontup);
            f = buf.MeasureString(ds, fus);
            s = 16;
            while (f.Width > (Convert.ToInt32(screenwidth) - displaycorner*2))
            {
                fus.Dispose();
                fus = new Font("Tahoma", s, FontStyle.Bold);
                s--;
                f = fon.MeasureString(ds, fus);
            }
            buf.DrawString(ds, fus, gbrush, Convert.ToInt32(screenwidth)-displaycorner-f.Width,dfontup);
            // Only the two last fonts are left to dispose; every font replaced in the loops was
            // disposed there.
            fgs.Dispose(); fus.Dispose();
        }
        /// <summary>
        /// Applies curact with the first operand taken from us minus its last character (the sign)
        /// and the second from gs. For us "12+", gs "3" and curact 1, ds becomes "3=" and gs "15".
        /// curact is left as is; callers set it.
        /// </summary>
        private void count()
        {
            // With no pending operation nothing changes, so an operator key pressed after "="
            // keeps the result as its new first operand.
            switch (curact)
            {
                case 0: { return; }
                case 1:   // "+"
                    {
                        // ds is set before gs is overwritten, so it keeps the second operand that
                        // was used.
                        ds = gs + "=";
                        gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) + Convert.ToDouble(gs));//считаем результат 1+2
                        return;
                    }
                case 2:     //"-"
                    {
                        ds =gs + "=";
                        gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length-1,1)) -Convert.ToDouble(gs));//считаем результат
                        return;
                    }
                case 3:     //"*"
                    {
                        ds = gs + "=";
                        gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) * Convert.ToDouble(gs));//считаем результат
                        return;
                    }
                case 4: //"/"
                    {
                        ds = gs + "=";
                        // The exact text "0" gives the text of positive infinity for any first
                        // operand, including 0; other spellings of zero go through the division.
                        if (gs == "0")
                        {
                            gs = Convert.ToString(double.PositiveInfinity);
                        }
                        else
                        {
                            gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) / Convert.ToDouble(gs));//считаем результат
                        }
                        return;
                    }
                case 5: //"^"
                    {
                        ds = gs + "=";
                        gs = Convert.ToString(Math.Pow(Convert.ToDouble(us.Remove(us.Length - 1, 1)), Convert.ToDouble(gs)));//считаем
                        return;
                    }

            }
        }
        
        /// <summary>
        /// Handles one key by its column and row in the 5×5 keypad. Columns from left: ^ +/- mc mr
        /// m+; % 7 4 1 0; √ 8 5 2 separator; backspace 9 6 3 =; C ÷ x − +. The text ends up drawn
        /// in the frame, and the caller copies it to the form.
        /// </summary>
        private void buttonpress(int column, int row)
        {
            // Clears the old text by drawing the display image again, because fontresize draws
            // over the frame without erasing.
            buf.DrawImage(display, 0, 0);
            if (column == 0)
            {
                switch (row)
                {
                    // Same pattern as the four operator keys in column 4: with an entry, a
                    // trailing separator is dropped, any pending operation is finished by count,
                    // and the result plus the sign moves to us. With "12", "+", "3", "^", us
                    // becomes "15^" and gs empties.
                    case 0:     //^
                        {
                            if (gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                // ds is cleared after count so the upper lines show only the new
                                // pending operand.
                                if (us != "")
                                {
                                    count();
                                    ds = "";
                                }
                                us = gs + "^";
                                gs = "";
                                curact = 5;
                                break;
                            }
                            // With no entry yet, pressing another operator only swaps the sign at
                            // the end of us.
                            if (us != "" && curact != 0)
                            {
                                us = us.Remove(us.Length - 1, 1) + "^";
                                curact = 5;

                            }
                            break;
                        }
                    // Toggles a leading minus on gs, such as "5" to "-5" and back; empty, "0" and
                    // text with no digit are left unchanged.
                    case 1: //+/-
                        {
                            if (gs != "0"&&gs!="")
                            {
                                string[] digits = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                                int hasdigit = 0;
                                for (int j = 0; j <= 9; j++)
                                {
                                    if (gs.Contains(digits[j])) { hasdigit = 1; }
                                }
                                if (hasdigit==1) {
                                if (gs[0] == '-')
                                { gs = gs.Remove(0, 1); }
                                else
                                { gs = "-" + gs; }
                                }
                            }
                            break;
                        }
                    // Clears memory; gs and the display are not touched.
                    case 2: //mc
                        {
                            mem = 0;
                            break;
                        }
                    case 3: //mr
                        {
                            // Memory 0 counts as empty, so mr does nothing and the entry is kept.
                            if (mem != 0)
                            {
                            gs = Convert.ToString(mem);
                        }
                            break;
                        }
                    case 4: //m+
                        {
                            // Adds the entry to memory; an empty entry or "0" is skipped.
                            if (gs != "0" && gs != "")
                            {
                                mem = mem + Convert.ToDouble(gs);
                            }
                            break;
                        }
                }

            }
            if (column == 1)
            {
                switch (row)
                {
                    // Uses the entry as a percent of the first operand. For plus and minus the
                    // result is a ± a × b / 100: with us "200+" and gs "10", ds is "10%=" and gs
                    // "220".
                    case 0: //%
                        {
                            // An entry of only "0" and the separator is treated as "0".
                            if (gs == "0"+decimalsep) { gs = "0"; }
                            if (gs != "")
                            {
                                switch (curact)
                                {
                                    case 1:     //+
                                        {
                                            ds = gs + "%=";
                                            // a + a × b / 100; the first operand is parsed twice
                                            // from us.
                                            gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) + (Convert.ToDouble(us.Remove(us.Length - 1, 1)) * Convert.ToDouble(gs)) / 100);//считаем результат 1+2
                                            break;
                                        }
                                    case 2:     //-
                                        {
                                            ds = gs + "%=";
                                            gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) - (Convert.ToDouble(us.Remove(us.Length - 1, 1)) * Convert.ToDouble(gs)) / 100);//считаем результат
                                            break;
                                        }
                                    case 3:     //*
                                        {
                                            ds = gs + "%=";
                                            // a × b / 100: with us "50x" and gs "20", gs becomes
                                            // "10".
                                            gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) * (Convert.ToDouble(gs) / 100));//считаем результат
                                            break;
                                        }
                                    case 4: //:
                                        {
                                            ds = gs + "%=";
                                            // a ÷ (b / 100): with us "50÷" and gs "20", gs becomes
                                            // "250".
                                            gs = Convert.ToString(Convert.ToDouble(us.Remove(us.Length - 1, 1)) / (Convert.ToDouble(gs) / 100));//считаем результат
                                            break;
                                        }
                                    case 5: //^
                                        {
                                            ds = gs + "%=";
                                            // The base is a × b / 100 and the exponent is b
                                            // itself.
                                            gs = Convert.ToString(Math.Pow((Convert.ToDouble(us.Remove(us.Length - 1, 1)) * Convert.ToDouble(gs)) / 100, Convert.ToDouble(gs)));//считаем
                                            break;
                                        }
                                }
                                // Ends any pending operation even when none was set; us keeps its
                                // text, so the next digit starts fresh.
                                curact = 0;
                            }
                            break;
                        }
                    // Digit keys all follow one pattern: at most 20 characters of entry; after a
                    // finished result (no pending operation but us still filled) a digit clears
                    // all three lines and starts a new calculation.
                    case 1: //7
                        {
                            if (gs.Length < 20)
                            {
                                // After "12+3=" us is still "12+" with curact 0, so pressing 7
                                // resets and gs becomes "7".
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "7";
                            }
                            break;
                        }
                    case 2: //4
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "4";
                            }
                            break;
                        }
                    case 3: //1
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "1";
                            }
                            break;
                        }
                    case 4: //0
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "0";
                            }
                            break;
                        }
                }

            }
            if (column == 2)
            {
                switch (row)
                {
                    // The square root of a negative entry is NaN, and gs then shows its text.
                    case 0: //sqrt
                        {
                            if (gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                if (us != "")
                                {
                                    count();
                                    ds = "";
                                }
                                // With an entry, any pending operation is finished first. The
                                // square root is then taken of gs, and us shows "√x=".
                                // No operation stays pending.
                                us = "√"+ gs+"=";
                               
                                // For gs "9", us becomes "√9=" and gs "3".
                                gs = Convert.ToString(Math.Sqrt(Convert.ToDouble(gs)));
                                curact = 0;
                                break;
                            }
                            // With no entry, the square root applies to the operand stored in us,
                            // without its trailing sign.
                            // This holds only while an operator is pending.
                            if (us != "" && curact != 0)
                            {
                                // Here us ends up as "√12" with no "=" sign, such as for us "12+"
                                // with an empty entry.
                                gs = Convert.ToString(Math.Sqrt(Convert.ToDouble(us.Remove(us.Length - 1, 1))));
                                us = "√"+ us.Remove(us.Length - 1, 1) ;

                                curact = 0;
                            }
                            break;
                        }
                    case 1: //8
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "8";
                            }
                            break;
                        }
                    case 2: //5
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "5";
                            }
                            break;
                        }
                    case 3: //2
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "2";
                            }
                            break;
                        }
                    // Adds the culture's separator once; an empty entry becomes "0" plus the
                    // separator. Unlike the digits, this key does not clear a finished result, so
                    // it appends to it.
                    case 4: //.
                        {
                            if (gs.Length < 20)
                            {
                                if (!(gs.Contains(decimalsep)))
                                {
                                    // Starting with the separator alone would make gs unparsable,
                                    // hence the leading zero.
                                    if (gs.Length == 0) { gs = "0" + decimalsep; }
                                    else
                                    {
                                        gs = gs + decimalsep;
                                    }
                                }

                            }
                            break;
                        }
                }

            }
            if (column == 3)
            {
                switch (row)
                {
                    // Removes the last character of the entry; text of up to 3 characters always
                    // loses just one.
                    case 0: //<-
                        {
                            if (gs.Length != 0)
                            {
                                string[] digits = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                                int hasdigit = 0;
                                for (int j = 0; j <= 9; j++)
                                {
                                    if (gs.Contains(digits[j])) { hasdigit = 1; }
                                }
                                if (hasdigit == 1)
                                {
                                    // When the second-to-last character is '+' or '-', three characters
                                    // are removed. This shortens exponent text such as "1E+5" to
                                    // "1" rather than leaving "1E+". Text with no digits is never
                                    // edited.
                                    // A lone minus left over is cleared.
                                    if (gs.Length > 3)
                                    {
                                        if (gs[gs.Length - 2] != '+' && gs[gs.Length - 2] != '-')
                                        {
                                            gs = gs.Remove(gs.Length - 1, 1);
                                        }
                                        else
                                        {
                                            gs = gs.Remove(gs.Length - 3, 3);
                                        }
                                    }
                                    else
                                    {
                                        gs = gs.Remove(gs.Length - 1, 1);
                                    }
                                    // For "-5", one character is removed, leaving "-", which
                                    // becomes empty.
                                    if (gs == "-") { gs = ""; }
                                }
                            }
                            break;
                        }
                    case 1: //9
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "9";
                            }
                            break;
                        }
                    case 2: //6
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "6";
                            }
                            break;
                        }
                    case 3: //3
                        {
                            if (gs.Length < 20)
                            {
                                if (curact == 0 && us != "") { us = ""; ds = ""; gs = ""; }
                                gs = gs + "3";
                            }
                            break;
                        }
                    // Evaluates only when both a first operand and an entry exist. us keeps its
                    // text, so a following digit starts fresh and a following operator chains on
                    // the result.
                    case 4: //=
                        {
                            if (us != "" && gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                // A trailing separator was dropped first so gs parses as a number.
                                count();
                                curact = 0;
                            }
                            break;
                        }
                }

            }
            if (column == 4)
            {
                switch (row)
                {
                    // Clears all three lines and the pending operation; memory is kept.
                    case 0: //C
                        {
                            gs = ""; us = ""; ds = "";
                            curact = 0;
                            break;
                        }
                    // Division, curact 4, shown with the ÷ sign; same pattern as the ^ key at the
                    // top of column 0.
                    case 1: //:
                        {
                            if (gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                if (us != "")
                                {
                                    count();
                                    ds = "";
                                }
                                us = gs + "÷";
                                gs = "";
                                curact = 4;
                                break;
                            }
                            if (us != "" && curact != 0)
                            {
                                us = us.Remove(us.Length - 1, 1) + "÷";//закинули ÷
                                curact = 4;

                            }
                            break;
                        }
                    // Multiplication, curact 3, shown with the letter x.
                    case 2: //*
                        {
                            if (gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                if (us != "")
                                {
                                    count();
                                    ds = "";
                                }
                                us = gs + "x";
                                gs = "";
                                curact = 3;
                                break;
                            }
                            if (us != "" && curact != 0)
                            {
                                us = us.Remove(us.Length - 1, 1) + "x";//закинули x
                                curact = 3;

                            }
                            break;
                        }
                    // Subtraction, curact 2. A minus typed here is always an operator; a negative
                    // entry comes only from the +/- key.
                    case 3: //-
                        {
                            if (gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                if (us != "")
                                {
                                    count();
                                    ds = "";
                                }
                                us = gs + "-";
                                gs = "";
                                curact = 2;
                                break;
                            }
                            if (us != "" && curact != 0)
                            {
                                us = us.Remove(us.Length - 1, 1) + "-";//закинули -
                                curact = 2;

                            }
                            break;
                        }
                    // Addition, curact 1.
                    case 4: //+
                        {
                            if (gs != "")
                            {
                                if (gs[gs.Length - 1] == decimalsep[0])
                                {
                                    gs = gs.Remove(gs.Length - 1, 1);
                                }
                                if (us != "")
                                {
                                    count();
                                    ds = "";
                                }
                                us = gs + "+";
                                gs = "";
                                curact = 1;
                                break;
                            }
                            if (us != "" && curact != 0)
                            {
                                us = us.Remove(us.Length - 1, 1) + "+";//закинули +
                                curact = 1;

                            }
                            break;
                        }
                }
            }
            // Draws the updated text over the display image redrawn at the top of this method.
            fontresize();
            return;
        }

        /// <summary>
        /// Finds the key cell under the tap. Column cgx covers x in (cgx × buttonwidth, (cgx + 1) ×
        /// buttonwidth] and row cgy covers the same range in y shifted down by buttonsup; taps in
        /// the display area match no cell.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            for (int cgx = 0; cgx <= 4; cgx++)
            {
                for (int cgy = 0; cgy <= 4; cgy++){
                    // For 240x320 a tap at (100, 150) gives cgx 2 (96 < 100 ≤ 144) and cgy 1 (120
                    // < 150 ≤ 157), which is the 8 key.
                    if ((e.X > cgx * buttonwidth && e.X <= (cgx + 1) * buttonwidth) && (e.Y > cgy*buttonheigt+buttonsup && e.Y <= (cgy + 1) * buttonheigt+buttonsup))
                    {
                        // The keypad images start at the keypad's top, so the cell's source
                        // rectangle has no buttonsup offset while the target does.
                        Rectangle sourcerect = new Rectangle(cgx * buttonwidth, cgy * buttonheigt, buttonwidth, buttonheigt);
                        buf.DrawImage(buttons_p, cgx * buttonwidth, buttonsup + (cgy * buttonheigt), sourcerect, GraphicsUnit.Pixel);
                        // The column index is passed first and the row second. buttonpress is laid
                        // out column by column: column 0 is ^, +/-, mc, mr, m+ from top to bottom.
                        buttonpress(cgx, cgy);
                        // One copy of the whole frame shows the pressed key and the new text
                        // together.
                        fon.DrawImage(screen, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the normal image back into the cell under the release point, using the same cell
        /// ranges as Form1_MouseDown; only that cell is restored.
        /// </summary>
        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            for (int cgx = 0; cgx <= 4; cgx++)
            {
                for (int cgy = 0; cgy <= 4; cgy++)
                {
                    if ((e.X > cgx * buttonwidth && e.X <= (cgx + 1) * buttonwidth) && (e.Y > cgy * buttonheigt + buttonsup && e.Y <= (cgy + 1) * buttonheigt + buttonsup))
                    {
                        Rectangle sourcerect = new Rectangle(cgx * buttonwidth, cgy * buttonheigt, buttonwidth, buttonheigt);
                        // Only the key image is redrawn; the text drawn by buttonpress stays in
                        // the frame.
                        buf.DrawImage(buttons, cgx * buttonwidth, buttonsup + (cgy * buttonheigt), sourcerect, GraphicsUnit.Pixel);
                        fon.DrawImage(screen, 0, 0);
                    }
                }
            }
        }
        private void menuItem1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Shows a Yes/No question with No as the default; the answer is not returned.
        /// </summary>
        private void sm(string mes)
        {
            MessageBox.Show(mes, "",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
        }
        /// <summary>
        /// Minimises the window through the native ShowWindow call on the form's handle.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.MaximizeBox = true;
            ShowWindow(this.Handle,SW_MINIMIZE);
            
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            // Copies the entry text as shown, which may be empty or end in the separator.
            Clipboard.SetDataObject(gs);
        }

        private void menuItem4_Click(object sender, EventArgs e)
        {
            // Clipboard content that is not text, or text that does not parse with the current
            // culture, leaves gs unchanged. Nothing is redrawn here, so a pasted value appears
            // with the next paint or key press.
            IDataObject iData = Clipboard.GetDataObject();
               double pasted;
               if (iData.GetDataPresent(DataFormats.Text) && double.TryParse((string)iData.GetData(DataFormats.Text), out pasted))
                {
                    // Pasted text becomes the entry only when it is a number, written the way
                    // results are, so it fits the display.
                    gs = Convert.ToString(pasted);
                }
        }

        /// <summary>
        /// The About form is shown modally.
        /// </summary>
        private void menuItem6_Click(object sender, EventArgs e)
        {
            fabout fa = new fabout();
            fa.ShowDialog();
        }

        /// <summary>
        /// Flips the exit-confirmation check and stores "1" or "0", the value Form1_Load reads at
        /// the next start.
        /// </summary>
        private void menuItem8_Click(object sender, EventArgs e)
        {
            
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Brivilin project");
                if (menuItem8.Checked)
                {
                    menuItem8.Checked = false;
rk.SetValue("Exitconfirm", "0");
                }
                else
                {
                    menuItem8.Checked = true;
                    rk.SetValue("Exitconfirm", "1");
                }
                rk.Close();
        }

        /// <summary>
        /// With confirmation on, the form closes only on Yes; No is the default button.
        /// </summary>
        private void menuItem9_Click(object sender, EventArgs e)
        {
            if (menuItem8.Checked)
            {
                DialogResult result;
                result = MessageBox.Show("Вы уверены?", "Выход", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    this.Close();
                }
            }
            
            else { this.Close(); }
        }

        private void Form1_GotFocus(object sender, EventArgs e)
        {
           

        }

        /// <summary>
        /// Starts or stops the backlight timer and stores "1" or "0" for the next start, keeping
        /// the check mark in step.
        /// </summary>
        private void menuItem10_Click(object sender, EventArgs e)
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Brivilin project");
            if (menuItem10.Checked)
            {
                tbacklight.Enabled = false;
                rk.SetValue("Keepbacklight", "0");
                menuItem10.Checked = false;
            }
            else
            {
                tbacklight.Enabled = true;
                rk.SetValue("Keepbacklight", "1");
                menuItem10.Checked = true;
            }
            rk.Close();
        }

        /// <summary>
        /// Runs every 5000 ms (the interval set in InitializeComponent) while the timer is on.
        /// </summary>
        private void tbacklight_Tick(object sender, EventArgs e)
        {
            // A null state name leaves the state to the flags: it requests the on power state with
            // the force option.
            SetSystemPowerState(null, POWER_STATE_ON, POWER_FORCE);
        }
    }
}
