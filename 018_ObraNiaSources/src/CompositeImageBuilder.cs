using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;


namespace ObraNia.Sources
{
    /// <summary>
    /// Builds a composite image from a number of other images.
    /// Renders images on a canvas that is sized to fit based on
    /// a desired layout.
    /// </summary>
    public class CompositeImageBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeImageBuilder"/> class.
        /// </summary>
        public CompositeImageBuilder()
        {
            // The list is freshly constructed, so this Clear has no effect.
            mCompositeBitmapElements.Clear();
        }

        /// <summary>
        /// One entry per added image. The bitmap is a private copy owned by this builder and
        /// disposed by ClearCompositeImage.
        /// </summary>
        private struct CompositeBitmapElement
        {
            public int Position;  ///< Position that defines where on the composite the image is drawn.
            public double AspectRatio;  ///< Aspect Ratio of the source image used to draw the image.
            public Bitmap bitmap;   ///< Bitmap which holds the source image used to draw the image.
        }

        /// <summary>
        /// Desired layout of a composite image.
        /// If this value changes, update <see cref="mLayoutRegionRectangles"/>
        /// with the appropriate region structure.
        /// </summary>
        private LayoutFormat mLayout;
        /// <summary>
        /// Stores the Regions of the layout format that has been chosen to use.
        /// </summary>
        private RectangleF[] mLayoutRegionRectangles;
        /// <summary>
        /// Used to determine the next position to write to when calling
        /// <see cref="AddImageToComposite(Bitmap)"/> or <see cref="AddImageToComposite(Bitmap, double)"/>
        /// </summary>
        private int mCurrentLayoutPosition;

        /// <summary>
        /// Stores Bitmap, position and aspect information to be used when rendering the composite image.
        /// </summary>
        private ArrayList mCompositeBitmapElements = new ArrayList();

        /// <summary>
        /// Gets or sets the layout of the composite image.
        /// </summary>
        /// <value>The layout.</value>
        public LayoutFormat Layout
        {
            get { return mLayout; }
            set
            {
                mLayout = value;
                // Region rectangles are in percent of the canvas, so X=50 means half the width.
                // Existing elements keep their positions; if the new layout has fewer regions,
                // elements whose Position lies beyond them are skipped.
                mLayoutRegionRectangles = LayoutHelper.GetLayoutFormatPercentages(mLayout);
            }
        }

        /// <summary>
        /// Adds an image to the composite image's ArrayList, to be rendered on the composite.
        /// This function renders the image in the next available position.  For example if the image
        /// is the first image added on a composite with a MosaicLayout2x2 format, the image will be placed in the
        /// top left area of the composite.  The second image added (calling this method) will render the
        /// image in the upper right area of the canvas.  The third in the lower left, and the fourth in the lower right.
        /// If to render the image in the image is a specific location, use the method
        /// <see cref="AddImageToComposite(Bitmap, int)"/> or <see cref="AddImageToComposite(Bitmap, double, int)"/>.
        /// </summary>
        /// <param name="bitmap">Bitmap object representing the source image to render.</param>
        /// <returns>true if successful, false if not.</returns>
        public bool AddImageToComposite(Bitmap bitmap)
        {
            bool ReturnValue = false;

            // Compute the new aspect ratio.
            double AspectRatio = (bitmap != null) ? Convert.ToDouble(bitmap.Width) / Convert.ToDouble(bitmap.Height) : 0.0;
            ReturnValue = AddImageToCompositeImageList(bitmap, AspectRatio, mCurrentLayoutPosition);
            if (ReturnValue)
            {
                // Advances to the next free slot after the one just used. A rejected add leaves
                // the cursor where it was.
                UpdateCurrentLayoutPosition(mCurrentLayoutPosition);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Adds an image to the composite image's ArrayList, to be rendered on the composite.
        /// This function renders the image at the position specified by the 'position' parameter.
        /// The position is based on the current layout type that is specified when calling 
        /// <see cref="Layout"/> property.  
        /// <para>For example, if the second image to be added to the composite is to be rendered in 
        /// the bottom right of the canvas, use the flowing code to properly render the image.</para>
        /// <code>
        /// MosaicLayout2x2 layout = MosaicLayout2X2.BottomRight;
        /// AddImageToComposite(bitmap, (int)layout);
        /// </code>
        /// </summary>
        /// <param name="bitmap">Bitmap object representing the source image to render.</param>
        /// <param name="position">Location on the canvas where the image is to be drawn.</param>
        /// <returns>true if successful, false if not.</returns>
        public bool AddImageToComposite(Bitmap bitmap, int position)
        {
            bool ReturnValue = false;

            // Compute the new aspect ratio.
            double AspectRatio = (bitmap != null) ? Convert.ToDouble(bitmap.Width) / Convert.ToDouble(bitmap.Height) : 0.0;
            ReturnValue = AddImageToCompositeImageList(bitmap, AspectRatio, position);
            if (ReturnValue)
            {
                UpdateCurrentLayoutPosition(position);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Adds an image to the composite image's ArrayList, to be rendered on the composite.
        /// This function takes an aspect ratio to be used when rendering the image.
        /// This function renders the image in the next available position.  For example if the image
        /// is the first image added on a composite with a MosaicLayout2x2 format, the image will be placed in the
        /// top left area of the composite.  The second image added (calling this method) will render the
        /// image in the upper right area of the canvas.  The third in the lower left, and the fourth in the lower right.
        /// If to render the image in the image is a specific location, use the method
        /// <see cref="AddImageToComposite(Bitmap, int)"/> or <see cref="AddImageToComposite(Bitmap, double, int)"/>.
        /// </summary>
        /// <param name="bitmap">Bitmap object representing the source image to render.</param>
        /// <param name="AspectRatio">Aspect ratio to use when rendering the bitmap.</param>
        /// <returns>true if successful, false if not.</returns>
        public bool AddImageToComposite(Bitmap bitmap, double AspectRatio)
        {
            bool ReturnValue = false;

            ReturnValue = AddImageToCompositeImageList(bitmap, AspectRatio, mCurrentLayoutPosition);
            if (ReturnValue)
            {
                UpdateCurrentLayoutPosition(mCurrentLayoutPosition);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Adds an image to the composite image's ArrayList, to be rendered on the composite.
        /// This function takes an aspect ratio to be used when rendering the image.
        /// This function renders the image at the position specified by the 'position' parameter.
        /// The position is based on the current layout type that is specified when calling 
        /// <see cref="Layout"/> property.  
        /// <para>For example, if the second image to be added to the composite is to be rendered in 
        /// the bottom right of the canvas, use the flowing code to properly render the image.</para>
        /// <code>
        /// MosaicLayout2x2 layout = MosaicLayout2X2.BottomRight;
        /// AddImageToComposite(bitmap, 2.0, (int)layout);
        /// </code>
        /// </summary>
        /// <param name="bitmap">Bitmap object representing the source image to render.</param>
        /// <param name="AspectRatio">Aspect ratio to use when rendering the bitmap.</param>
        /// <param name="position">Location on the canvas where the image is to be drawn.</param>
        /// <returns>true if successful, false if not.</returns>
        public bool AddImageToComposite(Bitmap bitmap, double AspectRatio, int position)
        {
            bool ReturnValue = false;

            ReturnValue = AddImageToCompositeImageList(bitmap, AspectRatio, position);
            if (ReturnValue)
            {
                UpdateCurrentLayoutPosition(position);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Adds an image to the image list.
        /// </summary>
        /// <param name="bitmap">The bitmap that represents the image to be added to the list of images to compose.</param>
        /// <param name="AspectRatio">Desired aspect ratio.</param>
        /// <param name="position">Location on the particular layout, where you want the image to be drawn.</param>
        /// <returns>true if the image was added, false if not.</returns>
        private bool AddImageToCompositeImageList(Bitmap bitmap, double AspectRatio, int position)
        {
            int ReturnCode = -1;
            bool ReturnValue = false;

            if (Layout != LayoutFormat.NotDefined &&
                bitmap != null)
            {
                // Out-of-range positions are rejected. A position already in use is not rejected:
                // both images are kept and both are drawn into the same region.
                if (position >= 0 && position < mLayoutRegionRectangles.Length)
                {
                    CompositeBitmapElement cbElement;
                    cbElement.Position = position;
                    cbElement.AspectRatio = AspectRatio;
                    // The caller keeps ownership of the bitmap passed in and may dispose it after
                    // this call.
                    cbElement.bitmap = new Bitmap(bitmap);

                    try
                    {
                        ReturnCode = mCompositeBitmapElements.Add(cbElement);
                    }
                    catch
                    {
                        ReturnCode = -1;
                    }

                    if (ReturnCode >= 0)
                    {
                        ReturnValue = true;
                    }
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Updates the current layout position.
        /// </summary>
        /// <param name="Position"></param>
        /// <returns>The new current layout position.</returns>
        private int UpdateCurrentLayoutPosition(int Position)
        {
            int nPosition = Position;

            mCurrentLayoutPosition = GetNextLayoutPosition(nPosition);
            if (mCurrentLayoutPosition == nPosition)
            {
                // No free slot other than Position was found. Position itself is occupied at this
                // point, so the out-of-range index marks the layout as full.
                mCurrentLayoutPosition = mLayoutRegionRectangles.Length;
            }

            return mCurrentLayoutPosition;
        }

        /// <summary>
        /// Gets the next available layout postion given a current position.
        /// </summary>
        /// <param name="currentPosition"></param>
        /// <returns>The next position when there is a possibility that the next position is currentPosition
        /// in the event that there are no more available positions, currentPosition is returned.</returns>
        private int GetNextLayoutPosition(int currentPosition)
        {
            int nextLayoutPosition = currentPosition;

            // string together an array of positions that are filled
            bool[] isPositionAvailableArray = new bool[mLayoutRegionRectangles.Length];

            for (int i = 0; i < isPositionAvailableArray.Length; i++)
            {
                isPositionAvailableArray[i] = true;
            }

            foreach (CompositeBitmapElement cbElement in mCompositeBitmapElements)
            {
                int currPosElement = cbElement.Position;
                // Stored positions beyond the current layout's region count are ignored.
                if (currPosElement < isPositionAvailableArray.Length)
                {
                    isPositionAvailableArray[currPosElement] = false;
                }
            }

            for (int i = currentPosition; i < isPositionAvailableArray.Length; i++)
            {
                if (isPositionAvailableArray[i])
                {
                    nextLayoutPosition = i;
                    break;
                }
            }

            // A free slot found at currentPosition itself also lands here, in which case the
            // wrap-around search may choose an earlier slot instead.
            if (nextLayoutPosition == currentPosition)
            {
                for (int i = 0; i < currentPosition; i++)
                {
                    if (isPositionAvailableArray[i])
                    {
                        nextLayoutPosition = i;
                        break;
                    }
                }
            }

            return nextLayoutPosition;
        }

        /// <summary>
        /// Clears the image composite so that the next images that are added to the mCompositeBitmapElements ArrayList will composite
        /// starting the first location on a given layout format.  This function will also dispose of the internal bitmap objects in the
        /// mCompositeBitmapElements ArrayList.
        /// </summary>
        /// <returns>Number of elements that were stored in the ArrayList before it was cleared.</returns>
        public int ClearCompositeImage()
        {
            int ReturnCode = -1;

            // get the size of the ArrayList before we clear it.
            ReturnCode = mCompositeBitmapElements.Count;

            // now go ahead and dispose of all the bitmaps in the ArrayList
            foreach (CompositeBitmapElement cbElement in mCompositeBitmapElements)
            {
                cbElement.bitmap.Dispose();
            }

            mCompositeBitmapElements.Clear();
            mCurrentLayoutPosition = 0;

            return ReturnCode;
        }

        /// <summary>
        /// Returns a Bitmap of the desired composite image.
        /// </summary>
        /// <param name="CompositeWidth">Desired width of the composite image.</param>
        /// <param name="CompositeHeight">Desired height of the composite image.</param>
        /// <returns>The composite image, or null if it could not be created.</returns>
        public Bitmap GetCompositeImage(int CompositeWidth, int CompositeHeight)
        {
            Bitmap ReturnValue = null;

            if (CompositeWidth > 0 &&
                CompositeHeight > 0 &&
                Layout != LayoutFormat.NotDefined &&                
                mCompositeBitmapElements.Count > 0)
            {
                ReturnValue = new Bitmap(CompositeWidth, CompositeHeight);
                // This Graphics is never disposed.
                Graphics compositeGraphics = Graphics.FromImage(ReturnValue);

                // find the dominant aspect ratio
                double compDominantAspectRatio = FindDominantAspectRatio();
                // Get the aspect ratio of the composite.

                double compositeAspectRatio = (double)CompositeWidth / (double)CompositeHeight;

                Rectangle remainderRectangle = new Rectangle(0, 0, CompositeWidth, CompositeHeight);

                // Example: an 800x480 canvas (1.667) with a dominant aspect of 4/3 gives width 640
                // and X=80. In the other branch the area is shortened in height but stays at the
                // top, not centred.
                if (compositeAspectRatio >= compDominantAspectRatio)
                {
                    // compute a new width based on the desired height.
                    remainderRectangle.Width = (int)(CompositeHeight * compDominantAspectRatio);
                    // Center the composite image
                    remainderRectangle.X = (CompositeWidth - remainderRectangle.Width) / 2;
                }
                else
                {
                    // compute a new height based on the desired width.
                    remainderRectangle.Height = (int)(CompositeWidth / compDominantAspectRatio);
                }

                foreach (CompositeBitmapElement cbElement in mCompositeBitmapElements)
                {
                    if (cbElement.Position >= mLayoutRegionRectangles.Length)
                    {
                        continue;
                    }

                    // find the position
                    RectangleF percentageRectangle = mLayoutRegionRectangles[cbElement.Position];

                    // compute a layout rectangle based on the size of the composite image, and the % allocated for the current position.
                    RectangleF layoutArea = new RectangleF(remainderRectangle.X + (remainderRectangle.Width * (mLayoutRegionRectangles[cbElement.Position].X / 100.0f)),
                        remainderRectangle.Y + (remainderRectangle.Height * (mLayoutRegionRectangles[cbElement.Position].Y / 100.0f)),
                        (remainderRectangle.Width * (mLayoutRegionRectangles[cbElement.Position].Width / 100.0f)),
                        (remainderRectangle.Height * (mLayoutRegionRectangles[cbElement.Position].Height / 100.0f)));

                    // since the image is being drawn in one of the layout positions
                    // the aspect is based on the width and height of the allotted area
                    // on the composite canvas
                    //
                    // given a new composite rectangle, setup an aspect rectangle.
                    RectangleF aspectRectangle = new RectangleF(layoutArea.X, layoutArea.Y, layoutArea.Width,
                        Convert.ToSingle(layoutArea.Width / cbElement.AspectRatio));

                    // Fits the image within the region: if full width would be too tall, height is
                    // capped and width narrowed and centred; otherwise the image is centred
                    // vertically. Example: a 200x200 region with aspect 2.0 gives 200x100 at Y+50.
                    if (aspectRectangle.Height > layoutArea.Height)
                    {
                        aspectRectangle.Height = layoutArea.Height;
                        aspectRectangle.Width = aspectRectangle.Height * Convert.ToSingle(cbElement.AspectRatio);
                        float remainderWidth = 0;
                        if (layoutArea.Width > aspectRectangle.Width)
                        {
                            remainderWidth = layoutArea.Width - aspectRectangle.Width;
                            // adjust the left position to the new center.
                            aspectRectangle.X = layoutArea.X + remainderWidth / 2.0f;
                            aspectRectangle.Width = layoutArea.Width - remainderWidth;
                        }
                    }
                    else
                    {
                        aspectRectangle.Width = layoutArea.Width;
                        aspectRectangle.Height = aspectRectangle.Width / Convert.ToSingle(cbElement.AspectRatio);
                        float remainderHeight = 0;
                        if (layoutArea.Height > aspectRectangle.Height)
                        {
                            remainderHeight = layoutArea.Height - aspectRectangle.Height;
                            aspectRectangle.Y = layoutArea.Y + remainderHeight / 2.0f;
                            aspectRectangle.Height = layoutArea.Height - remainderHeight;
                        }
                    }

                    try
                    {
                        compositeGraphics.DrawImage(cbElement.bitmap, aspectRectangle);
                    }
                    catch (Exception)
                    {
                        // One failed draw discards the whole composite rather than returning a
                        // partial image.
                        ReturnValue.Dispose();
                        ReturnValue = null;
                        break;
                    }
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Finds the most common aspect ratio in the mCompositeBitmapElements ArrayList.
        /// The ArrayList contains all the Aspect Ratios for each image being rendered in the composite.
        /// </summary>
        /// <returns>Most common aspect ratio.</returns>
        private double FindDominantAspectRatio()
        {
            // default to a 4x3 aspect ratio in the event there is an error
            double dominantAspectRatio = 4.0 / 3.0;
            // Create a new dictionary that will store the aspect ratio found, and number of times
            // it is present in the mCompositeBitmapElements ArrayList.
            Dictionary<double, int> dicAspectRatios = new Dictionary<double, int>();

            foreach (CompositeBitmapElement cbElement in mCompositeBitmapElements)
            {
                // we have found an existing entry in the dictionary, so increment its count by one
                if (dicAspectRatios.ContainsKey(cbElement.AspectRatio))
                {
                    dicAspectRatios[cbElement.AspectRatio]++;
                }
                else
                {
                    // neither we found a new aspect ratio, so set its count to one
                    dicAspectRatios.Add(cbElement.AspectRatio, 1);
                }
            }

            int highestFoundAspectRatios = 0;

            // no enumerate the dictionary key's and find the highest count.
            foreach (double currentDictionaryKey in dicAspectRatios.Keys)
            {
                double currentAspectRatio = currentDictionaryKey;
                if (dicAspectRatios[currentAspectRatio] > highestFoundAspectRatios)
                {
                    dominantAspectRatio = currentAspectRatio;
                    highestFoundAspectRatios = dicAspectRatios[currentAspectRatio];
                }
            }

            return dominantAspectRatio;
        }
    }
}
