/*
 * Acts as the mask-drawing page of a smart-search dialog. The constructor hosts a
 * SmartSearchSetupPanel and wires its invert, clear and sensitivity events back to this page. It
 * offers Next and Cancel, with Next as the default. Assigning SelectedRenderPanelItem attaches a
 * MotionMaskControl to the item's Tag, bound to its first stream, so a mask can be painted over
 * the video. The panel's buttons then clear or invert that mask, and its slider updates
 * Sensitivity. Setting the property to null hides the mask and detaches it from the item.
 */
using System.Drawing;
using ObraNia.Context;
using ObraNia.UI.Windows;
using ObraNia.Sources.UI.Controls;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    class SmartSearchSetupPage : TaskDialog
    {
        /// <summary>
        /// Alpha 96 out of 255 makes the blue mask about 38% opaque, so the video stays visible
        /// beneath it.
        /// </summary>
        private const int mAlpha = 96;
        private SmartSearchSetupPanel mSmartSearchSetupPanel = null;
        private RenderPanelItem mSelectedRenderPanelItem = null;
        private readonly Color mMaskColor = Color.FromArgb(mAlpha, Color.Blue);
        private int mNumberOfBlocks = 0;
        /// <summary>
        /// Starts at 10 and is pushed into the panel by the constructor, so the slider begins at
        /// the same value the page reports.
        /// </summary>
        private int mSensitivity = 10;

        public SmartSearchSetupPage(IntegralApplication aApplication, IContextManager aContextManager)
        {
            mSmartSearchSetupPanel = new SmartSearchSetupPanel();
            mSmartSearchSetupPanel.InvertMaskClicked += 
                new SmartSearchSetupPanel.ButtonClickedEvent(mSmartSearchSetupPanel_InvertMaskClicked);
            mSmartSearchSetupPanel.ClearMaskClicked += 
                new SmartSearchSetupPanel.ButtonClickedEvent(mSmartSearchSetupPanel_ClearMaskClicked);
            mSmartSearchSetupPanel.SensitivityValueChangeEvent += 
                new SmartSearchSetupPanel.SliderValueChangedEvent(mSmartSearchSetupPanel_SensitivityValueChangeEvent);

            Content = mSmartSearchSetupPanel;
            mSmartSearchSetupPanel.Sensitivity = Sensitivity;
            Title = Syraro.Properties.Resources.SmartSearch_Name;
            Information = Syraro.Properties.Resources.SmartSearch_SetMask_Content;
            DefaultCommand = DialogCommands.Next.Name;
            Commands.Add(DialogCommands.Next);
            Commands.Add(DialogCommands.Cancel);
        }

        public RenderPanelItem SelectedRenderPanelItem
        {
            set
            {
                if (value != null)
                {
                    mSelectedRenderPanelItem = value;

                    // A Tag holding anything other than a MotionMaskControl is replaced. An
                    // existing control is reused, but its mask is cleared, so each selection
                    // starts with an empty mask. The control is then bound to
                    // StreamRenderInfos[0], so the item needs at least one stream.
                    if ((mSelectedRenderPanelItem.Tag as MotionMaskControl) == null)
                    {
                        mSelectedRenderPanelItem.Tag = new MotionMaskControl();
                    }
                    (mSelectedRenderPanelItem.Tag as MotionMaskControl).ClearMask();
                    (mSelectedRenderPanelItem.Tag as MotionMaskControl).RenderInfo = mSelectedRenderPanelItem.StreamRenderInfos[0];
                    (mSelectedRenderPanelItem.Tag as MotionMaskControl).MaskColor = mMaskColor;
                    (mSelectedRenderPanelItem.Tag as MotionMaskControl).Enabled = true;
                    (mSelectedRenderPanelItem.Tag as MotionMaskControl).Visible = true;
                }
                else
                {
                    // The null branch works on the item set by an earlier assignment: its mask is
                    // cleared and hidden, and the Tag is emptied without disposing the control.
                    if ((mSelectedRenderPanelItem.Tag as MotionMaskControl) != null)
                    {
                        (mSelectedRenderPanelItem.Tag as MotionMaskControl).ClearMask();
                        (mSelectedRenderPanelItem.Tag as MotionMaskControl).Visible = false;
                        (mSelectedRenderPanelItem.Tag as MotionMaskControl).Enabled = false;
                    }

                    mSelectedRenderPanelItem.Tag = null;
                }
            }
        }

        public MotionMaskControl SmartSearchMotionMaskControl
        {
            get
            {
                // Returns null when the selected item's Tag holds no MotionMaskControl.
                return (mSelectedRenderPanelItem.Tag as MotionMaskControl);
            }
        }

        public int NumberOfBlocks
        {
            get
            {
                return mNumberOfBlocks;
            }
            set
            {
                mNumberOfBlocks = value;
            }
        }
        public int Sensitivity
        {
            get
            {
                return mSensitivity;
            }
            set
            {
                mSensitivity = value;
            }
        }

        void mSmartSearchSetupPanel_SensitivityValueChangeEvent(int aSensitivity)
        {
            // Only the stored value changes; the mask control is not touched, and callers read the
            // value back through Sensitivity.
            Sensitivity = aSensitivity;
        }

        void mSmartSearchSetupPanel_ClearMaskClicked()
        {
            // Does nothing if the Tag no longer holds a mask control, for example after
            // SelectedRenderPanelItem was set to null.
            if (mSelectedRenderPanelItem.Tag as MotionMaskControl != null)
            {
                (mSelectedRenderPanelItem.Tag as MotionMaskControl).ClearMask();
            }
        }

        void mSmartSearchSetupPanel_InvertMaskClicked()
        {
            // Same guard as the clear handler; inverting swaps masked and unmasked areas of the
            // current control.
            if (mSelectedRenderPanelItem.Tag as MotionMaskControl != null)
            {
                (mSelectedRenderPanelItem.Tag as MotionMaskControl).InvertMask();
            }
        }
    }
}
