namespace ObraNia.Sources
{
    /// <summary>
    /// Native interface on remote systems through which PTZ cameras are controlled, exposed as objects of type ICamera.
    /// </summary>
    public interface IPTZControl
    {
        // The speed values for nudge commands should be from 0-60 (percent)
        #region Pan Tilt Nudges

        /// <summary>
        /// Tilts the camera up.
        /// </summary>
        /// <param name="TiltSpeedPercent">
        /// The speed to tilt the camera, represented as a percentage of maximum tilt speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveUp(int TiltSpeedPercent);
        /// <summary>
        /// Pans and tilts the camera up and to the right.
        /// </summary>
        /// <param name="PanSpeedPercent">
        /// The speed to pan the camera, represented as a percentage of maximum pan speed.
        /// </param>
        /// <param name="TiltSpeedPercent">
        /// The speed to tilt the camera, represented as a percentage of maximum tilt speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveUpRight(int PanSpeedPercent, int TiltSpeedPercent);
        /// <summary>
        /// Pans the camera right.
        /// </summary>
        /// <param name="PanSpeedPercent">
        /// The speed to pan the camera, represented as a percentage of maximum pan speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveRight(int PanSpeedPercent);
        /// <summary>
        /// Pans and tilts the camera down and to the right.
        /// </summary>
        /// <param name="PanSpeedPercent">
        /// The speed to pan the camera, represented as a percentage of maximum pan speed.
        /// </param>
        /// <param name="TiltSpeedPercent">
        /// The speed to tilt the camera, represented as a percentage of maximum tilt speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveDownRight(int PanSpeedPercent, int TiltSpeedPercent);
        /// <summary>
        /// Tilts the camera down.
        /// </summary>
        /// <param name="TiltSpeedPercent">
        /// The speed to tilt the camera, represented as a percentage of maximum tilt speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveDown(int TiltSpeedPercent);
        /// <summary>
        /// Pans and tilts the camera down and to the left.
        /// </summary>
        /// <param name="PanSpeedPercent">
        /// The speed to pan the camera, represented as a percentage of maximum pan speed.
        /// </param>
        /// <param name="TiltSpeedPercent">
        /// The speed to tilt the camera, represented as a percentage of maximum tilt speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveDownLeft(int PanSpeedPercent, int TiltSpeedPercent);
        /// <summary>
        /// Pans the camera left.
        /// </summary>
        /// <param name="PanSpeedPercent">
        /// The speed to pan the camera, represented as a percentage of maximum pan speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveLeft(int PanSpeedPercent);
        /// <summary>
        /// Pans and tilts the camera up and to the left.
        /// </summary>
        /// <param name="PanSpeedPercent">
        /// The speed to pan the camera, represented as a percentage of maximum pan speed.
        /// </param>
        /// <param name="TiltSpeedPercent">
        /// The speed to tilt the camera, represented as a percentage of maximum tilt speed.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveUpLeft(int PanSpeedPercent, int TiltSpeedPercent);
        /// <summary>
        /// Stops the camera from any movement.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int MoveStop();

        #endregion

        #region Zoom

        /// <summary>
        /// Zooms in the camera.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int ZoomIn();
        /// <summary>
        /// Stops zooming in the camera.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int ZoomInStop();
        /// <summary>
        /// Zooms out the camera.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int ZoomOut();
        /// <summary>
        /// Stops zooming out the camera.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int ZoomOutStop();

        #endregion

        #region Iris

        /// <summary>
        /// Opens the camera's iris.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int IrisOpen();
        /// <summary>
        /// Stops opening the camera's iris.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int IrisOpenStop();
        /// <summary>
        /// Closes the camera's iris.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int IrisClose();
        /// <summary>
        /// Stops closing the camera's iris.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int IrisCloseStop();

        #endregion

        #region Focus

        /// <summary>
        /// Focuses the lense to near.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int FocusNear();
        /// <summary>
        /// Stops focusing the camera's lense to near view.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int FocusNearStop();
        /// <summary>
        /// Focuses the camera's lense to far.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int FocusFar();
        /// <summary>
        /// Stops focusing the camera's lense to far view.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int FocusFarStop();

        #endregion

        #region PTZ Presets

        /// <summary>
        /// Opens a camera preset by number.
        /// </summary>
        /// <param name="PresetNumber">
        /// An integer representing the camera preset number.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int PresetCall(int PresetNumber);
        /// <summary>
        /// Sets the camera to the PTZ preset.
        /// </summary>
        /// <param name="PresetNumber"></param>
        /// <param name="cameraID"></param>
        /// <param name="hWnd"></param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int PresetCall(int PresetNumber, int cameraID, int hWnd); 
        /// <summary>
        /// Sets a specific camera's preset based on PresetNumber.
        /// </summary>
        /// <param name="PresetNumber">
        /// An integer representing the camera preset number 
        /// (values can be found in iris defines above iris close and open).
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int PresetSet(int PresetNumber);
        /// <summary>
        /// Deletes a specific camera's preset based on PresetNumber.
        /// </summary>
        /// <param name="PresetNumber">
        /// An integer representing the camera preset number.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int DeletePreset(int PresetNumber); 
        /// <summary>
        /// Sets a specific camera's preset numbern to the doolowing pan, tilt, and zoom coordinates.
        /// </summary>
        /// <param name="PresetNumber">
        /// An integer representing the camera preset number corresponding 
        /// to one of the pattern defines below PatternSet and PatternRun.
        /// </param>
        /// <param name="pan">
        /// An integer representing the camera's pan (horizontal) coordinate.
        /// </param>
        /// <param name="tilt">
        /// An integer representing the camera's tilt (vertical) coordinate.
        /// </param>
        /// <param name="zoom">
        /// An integer representing the camera's zoom coordinate.
        /// </param>
        /// <param name="hWnd">
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int PresetSet(int PresetNumber, int pan, int tilt, int zoom, int hWnd); 
        /// <summary>
        /// Sets the camera's pan, tilt, and zoom to the values indicated.
        /// </summary>
        /// <param name="pan">
        /// An integer representing the camera's pan (horizontal) coordinate.
        /// </param>
        /// <param name="tilt">
        /// An integer representing the camera's tilt (vertical) coordinate.
        /// </param>
        /// <param name="zoom">
        /// An integer representing the camera's zoom coordinate.
        /// </param>
        /// <param name="hWnd">
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int PtzSetAbsolute(int pan, int tilt, int zoom, int hWnd); 

        #endregion
        /// <summary>
        /// Gets the maximum number of presets this ptz camera can store.
        /// </summary>
        /// <returns>Number of presets this camera can store</returns>
        int GetMaxPresetNumber();
    }
}
