/*
 * Draws a custom button as a stretched image strip sized to its caption. The caption can be
 * followed by a choice field with an arrow and a settings field with a wheel, each 40 pixels wide.
 * Changing Value, ValueFont, SettingsExtension or ChoiceExtension recomputes the size through
 * resize and repaints. Paint repeats the same measurement to place images, text and separators.
 * MouseUp turns the click position into a PartOfButtonEnum using the text width that resize
 * stored, so the hit areas line up with what Paint draws. While Proccessing is true, an animated
 * wait image replaces the caption and ImageAnimator drives repaints frame by frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Monitoring.Properties;
using System.Drawing.Imaging;

namespace Monitoring.Framework.Controls
{
    /// <summary>
    /// Caption, font, the two extension flags, the hover flag and the processing flag are private
    /// fields. The setters of Value, ValueFont, SettingsExtension and ChoiceExtension each call
    /// resize and then Invalidate, so Size follows the caption plus its extensions.
    /// </summary>
    public class MonitoringButton : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Šířka textu
        /// </summary>
        private int WidthText = 0;

        /// <summary>
        /// Kolečko
        /// </summary>
        private System.Drawing.Image wait = Monitoring.Properties.Resources.icon_wait;
        
        /// <summary>
        /// Zobrazena text tlačítka
        /// </summary>
        private string myText = "button1";

        /// <summary>
        /// Probíha akce
        /// </summary>
        private bool ProccessingValue = false;

        /// <summary>
        /// Font tlačítka
        /// </summary>
        private Font _Font = null;

        /// <summary>
        /// Přidané rozšíření pro nastavení modulu
        /// </summary>
        private bool SettingsExtensionValue = false;

        /// <summary>
        /// Přidané rozšíření pro výběr modulu
        /// </summary>
        private bool ChoiceExtensionValue = false;

        /// <summary>
        /// Hoveruje nad tlačítkem
        /// </summary>
        private bool active = false;

        /// <summary>
        /// Handler události kliknutí na tlačítko
        /// </summary>
        public event ButtonClickedHandler ButtonClicked;


        /// <summary>
        /// Delegát události click na tlačítko
        /// </summary>
        /// <param name="e"></param>
        public delegate void ButtonClickedHandler(PartOfButtonEnum e);

        /// <summary>
        /// Výčet částí tlačítka
        /// </summary>
        public enum PartOfButtonEnum
        {
            /// <summary>
            /// Text tlačítka
            /// </summary>
            Text = 0,
            /// <summary>
            /// Rozšíření nastavení modulu
            /// </summary>
            Settings = 1,
            /// <summary>
            /// Rozšíření výběru modulu
            /// </summary>
            Choice = 2
        }

        /// <summary>
        /// Container
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Vytvoří nové tlačítko
        /// </summary>
        public MonitoringButton()
        {
            // InitializeComponent sets the designer size of 150 by 28 and hooks the event
            // handlers; it runs first so that resize below can replace that size.
            InitializeComponent();
            // _Font is null until this assignment, and resize measures with ValueFont, so this has
            // to come before the first resize call; MeasureString does not accept a null font.
            _Font = base.Font;
            resize();
        }

        private void MonitoringButton_Load(object sender, EventArgs e)
        {
            // Measures again when the control loads, so the size reflects Value, ValueFont and the
            // extension flags as they are set by then.
            resize();
        }

        /// <summary>
        /// Překreslení velikosti tlačítka
        /// </summary>
        private void resize()
        {
            // Measures myText with the current ValueFont on a Graphics of this control; Paint
            // repeats the same measurement, so both agree on the layout.
            SizeF sz = this.CreateGraphics().MeasureString(myText, ValueFont);
            // Full width is 7 pixels of padding on each side of the caption plus 40 per extension
            // from AdditionalWidth. Example: a caption 60 pixels wide with both extensions gives
            // 60 + 14 + 80 = 154.
            int width = (int)sz.Width + 14 + AdditionalWidth;
            // Stored for MouseUp. With the same 60 pixel caption it is 67, and MouseUp's boundary
            // WidthText + 7 = 74 equals the text-area width that Paint computes.
            WidthText = (int)sz.Width + 7;
            // Height is the caption height plus 10, but never below 36; a 16 pixel caption gives
            // 26, which is raised to 36.
            int height = (int)sz.Height+10;
            if (height < 36) height = 36;
            // Size is only assigned when it differs, so an unchanged layout causes no new size and
            // no Resize event.
            if (!this.Size.Width.Equals(width) || !this.Size.Height.Equals(height))
            {
                this.Size = new Size(width, height);
            }
        }




        #region Functions

        /// <summary>
        /// Text zobrazovaný v tlačítku
        /// </summary>
        [System.ComponentModel.Description("Text displayed in button")]
        [System.ComponentModel.Category("Data")]
        public string Value
        {
            get
            {
                return myText;
            }
            set
            {
                // The caption is stored before resize because resize measures myText; Invalidate
                // then repaints with the new text.
                myText = value;
                
                resize();

                this.Invalidate();
            }
        }

        /// <summary>
        /// Font zobrazeného textu v tlačítku
        /// </summary>
        [System.ComponentModel.Description("Sets the font of the button caption")]
        [System.ComponentModel.Category("Data")]
        public Font ValueFont
        {
            get
            {
                return _Font;
            }
            set
            {
                // The font is stored first because resize and Paint both measure with ValueFont; a
                // larger font grows the button before the repaint.
                _Font = value;

                resize();

                this.Invalidate();
            }
        }

        /// <summary>
        /// Indikátor, jestli probíhá akce
        /// </summary>
        public bool Proccessing
        {
            get
            {
                return ProccessingValue;
            }
            set
            {
                // Invalidate makes Paint switch between the caption and the wait image.
                ProccessingValue = value;
                this.Invalidate();

                if (value)
                {
                    // Animate registers OnFrameChanged, so each new frame of the wait image
                    // triggers a repaint; setting false stops the animation.
                    System.Drawing.ImageAnimator.Animate(wait, new EventHandler(this.OnFrameChanged));
                }
                else
                {
                    System.Drawing.ImageAnimator.StopAnimate(wait, new EventHandler(this.OnFrameChanged));

                }
            }
        }

        /// <summary>
        /// Rozšíření pro ozubené kolečko pro nastavení modulu
        /// </summary>
        public bool SettingsExtension
        {
            get
            {
                return SettingsExtensionValue;
            }
            set
            {
                // The flag adds or removes 40 pixels through AdditionalWidth, so resize has to
                // follow the change before the repaint.
                SettingsExtensionValue = value;
                resize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Rozšíření pro výběr modulu
        /// </summary>
        public bool ChoiceExtension
        {
            get
            {
                return ChoiceExtensionValue;
            }
            set
            {
                // Same as the settings flag: 40 pixels are added or removed, and the choice field
                // appears right after the caption.
                ChoiceExtensionValue = value;
                resize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Překreslí animaci image
        /// </summary>
        private void OnFrameChanged(object o, EventArgs e)
        {
            // Called by ImageAnimator when the wait image advances; the repaint lets Paint call
            // UpdateFrames and draw the new frame.
            this.Invalidate();
        }

        #endregion Functions

        /// <summary>
        /// Počet šířky přičítáných na šířku tlačítka, kvůli extension
        /// </summary>
        private int AdditionalWidth
        {
            get
            {
                // 40 pixels per enabled extension, so the result is 0, 40 or 80.
                int w = 0;
                if (SettingsExtensionValue) w += 40;
                if (ChoiceExtensionValue) w += 40;
                return w;
            }
        }

        /// <summary>
        /// Kreslení
        /// </summary>
        private void MonitoringButton_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Re-measures instead of reading Size, so the drawing follows the current caption and
            // font.
            SizeF sz = g.MeasureString(myText, ValueFont);

            // width is where the caption area ends and the first extension field begins; width2 is
            // the full drawn width including the extensions, the same value resize computes.
            int width = (int)sz.Width + 14;
            int width2 = (int)sz.Width + 14 + AdditionalWidth;
            int height = (int)sz.Height+10;
            if (height < 36) height = 36;

            // The hover flag selects either the active or the normal set of the three image
            // pieces.
            Image left = active ? Monitoring.Properties.Resources.button1_left_active : Monitoring.Properties.Resources.button1_left;
            Image middle = active ? Monitoring.Properties.Resources.button1_middle_active : Monitoring.Properties.Resources.button1_middle;
            Image right = active ? Monitoring.Properties.Resources.button1_right_active : Monitoring.Properties.Resources.button1_right;

            // The 5 pixel left cap, the stretched middle and the 5 pixel right cap are cut from 28
            // pixel high source images and stretched to the button height.
            g.DrawImage(left, new Rectangle(0, 0, 5, height), new Rectangle(0, 0, 5, 28), GraphicsUnit.Pixel);
            // The source width of the middle piece is capped at 800. A 154 pixel button uses 154
            // source pixels; a 900 pixel button stretches 800 of them over 890.
            g.DrawImage(middle, new Rectangle(5, 0, width2 - 10, height), new Rectangle(0, 0, width2>800?800:width2, 28), GraphicsUnit.Pixel);
            g.DrawImage(right, new Rectangle(width2 - 5, 0, 5, height), new Rectangle(0, 0, 5, 28), GraphicsUnit.Pixel);

            if (ProccessingValue)  //Kruh
            {
                // The wait image is centred horizontally by its own width but drawn as a square
                // with the caption's height, centred vertically like the text.
                g.DrawImage(wait, new Rectangle((width2 - wait.Width) / 2, (int)((height - sz.Height) / 2f), (int)sz.Height, (int)sz.Height), new Rectangle(0, 0, wait.Width, wait.Height), GraphicsUnit.Pixel);
                // UpdateFrames advances the image to its current frame for this draw; together
                // with OnFrameChanged this keeps it animating.
                System.Drawing.ImageAnimator.UpdateFrames(wait);
            }
            else
            {
                // The caption starts 7 pixels in, matching the padding resize adds; the +1 moves
                // it one pixel below the exact vertical centre.
                g.DrawString(myText, ValueFont, Brushes.Black, new PointF(7f, (height - sz.Height) / 2f + 1f));

                // The dark gray and white pens draw a two-pixel separator line in front of each
                // extension field.
                System.Drawing.Pen apen = new Pen(Brushes.DarkGray);
                System.Drawing.Pen bpen = new Pen(Brushes.White);
                System.Drawing.Image wheel = Monitoring.Properties.Resources.settings_wheel;
                System.Drawing.Image arrow = Monitoring.Properties.Resources.choice_arrow;
                // The choice field is drawn first, right after the caption; width then moves on by
                // 40 so the settings field follows it. MouseUp relies on this same order.
                if (ChoiceExtensionValue)
                {
                    //Pole pro výběr modulu
                    g.DrawLine(apen, new Point(width + 1, 5), new Point(width + 1, height - 5));
                    g.DrawLine(bpen, new Point(width + 2, 5), new Point(width + 2, height - 5));

                    // The arrow is scaled from a 40 by 22 source to 16 by 9, at a fixed y of 14.
                    g.DrawImage(arrow, new Rectangle(width + 13, 14, 16, 9), new Rectangle(0, 0, 40, 22), GraphicsUnit.Pixel);

                    width += 40;
                }
                if (SettingsExtensionValue)
                {
                    //Pole pro nastavení modulu
                    g.DrawLine(apen, new Point(width + 1, 5), new Point(width + 1, height - 5));
                    g.DrawLine(bpen, new Point(width + 2, 5), new Point(width + 2, height - 5));

                    // The wheel is scaled from 30 by 30 to 20 by 20, at a fixed y of 7 and 9
                    // pixels after the separator.
                    g.DrawImage(wheel, new Rectangle(width + 9, 7, 20, 20), new Rectangle(0, 0, 30, 30), GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Hoveruje nad tlačítkem - nastavení podleby tlačítka
        /// </summary>
        private void MonitoringButton_MouseHover(object sender, EventArgs e)
        {
            // The early return keeps repeated hover events from forcing repaints; active only
            // turns false again in MouseLeave.
            if (active) return; //nemusim měnit
            active = true;
            this.Invalidate();
        }

        /// <summary>
        /// Odhoveroval myší nad tlačítkem
        /// </summary>
        private void MonitoringButton_MouseLeave(object sender, EventArgs e)
        {
            // Only a real change of state triggers a repaint back to the normal images.
            if (!active) return; //nemusim měnit
            active = false;
            this.Invalidate();
        }

        private void MonitoringButton_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Click stays empty; callers learn of clicks through ButtonClicked, raised from MouseUp,
        /// which also tells them which part was hit.
        /// </summary>
        private void MonitoringButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Puštění tlačítka myši
        /// </summary>
        private void MonitoringButton_MouseUp(object sender, MouseEventArgs e)
        {
            // Without subscribers nothing is raised and the position is not examined.
            if (ButtonClicked == null) return;

            if (SettingsExtensionValue && ChoiceExtensionValue)
            {
                // With both extensions, positions past the text area are split at 40 pixels:
                // choice first, then settings, as in Paint. Example with a 60 pixel caption: x of
                // 74 or less is Text, 80 is Choice, 120 is Settings.
                if (e.X > WidthText + 7 + 40)
                {
                    ButtonClicked(PartOfButtonEnum.Settings);
                }
                else if (e.X > WidthText + 7)
                {
                    ButtonClicked(PartOfButtonEnum.Choice);
                }
                else
                {
                    ButtonClicked(PartOfButtonEnum.Text);
                }

            }
            else if (SettingsExtensionValue && e.X > WidthText + 7)
            {
                // With only one extension, everything past the text area belongs to that
                // extension.
                ButtonClicked(PartOfButtonEnum.Settings);
            }
            else if (ChoiceExtensionValue && e.X > WidthText + 7)
            {
                ButtonClicked(PartOfButtonEnum.Choice);
            }
            else
            {
                // Also reached by clicks on the caption area when any extension is enabled.
                ButtonClicked(PartOfButtonEnum.Text);
            }
        }

        /// <summary>
        /// Protected
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is only disposed during explicit disposal; the base call then
            // releases the control itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Znovu natažení formuláře
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MonitoringButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.Name = "MonitoringButton";
            this.Size = new System.Drawing.Size(150, 28);
            this.Load += new System.EventHandler(this.MonitoringButton_Load);
            this.Click += new System.EventHandler(this.MonitoringButton_Click);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MonitoringButton_Paint);
            this.MouseLeave += new System.EventHandler(this.MonitoringButton_MouseLeave);
            this.MouseHover += new System.EventHandler(this.MonitoringButton_MouseHover);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MonitoringButton_MouseUp);
            this.Resize += new System.EventHandler(this.MonitoringButton_Resize);
            this.ResumeLayout(false);

        }
    }
}
