/*
 * Builds and shows an operation as one bitmap: marker images are loaded once, each map's minimap
 * is scaled into a grid of 200-pixel cells with 20-pixel gaps, ownership borders are drawn between
 * cells, and unit tokens, move arrows and markers are drawn over that. The maps-and-borders bitmap
 * is kept in _canvas, so any redraw pastes it back and calls DrawUnits instead of reloading
 * minimaps. The mouse handlers drag a unit whose Owner is 0: MouseDown selects it and keeps a copy
 * of the drawn units in _unitcanvas, MouseMove pastes that copy and draws the token at the cursor,
 * and MouseUp asks the operation to move the unit and redraws. SaveOperationImage writes a
 * grayscale background with coloured units to a PNG file.
 */
using CampaignGenerator.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CampaignGenerator
{
    public partial class PanelOperation : UserControl
    {

        //cache graphics for imagines...
        private Dictionary<string, Image> _overlays = new Dictionary<string, Image>();
        /// <summary>
        /// Side of one grid cell in pixels; each minimap is scaled so its longer side is exactly
        /// this size.
        /// </summary>
        private const int MAPSIZE = 200;
        /// <summary>
        /// Gap between cells and outer margin; borders and arrows are placed at half of this gap,
        /// the midpoint between two cells.
        /// </summary>
        private const int SPACING = 20;
        private MapManager _mapmanager;
        private List<Nation> _nations = new List<Nation>();
        private Operation _operation;

        /// <summary>
        /// Template images loaded once; per-unit token and arrow images are clones of these,
        /// recoloured to the unit's nation colour.
        /// </summary>
        private Image _arrowimage;
        /// <summary>
        /// Stays null when the nation has no icon; every flag-drawing branch checks for null, so
        /// such a nation simply gets no flag.
        /// </summary>
        private Image _playerflagimage;
        private Image _computerflagimage;
        private Image _unitimage;
        private Image _playerunitimage;
        private Image _supplyimage;
        private Image _nosupplyimage;
        private Image _airbaseimage;
        private Image _healthimage;
        private Image _greenimage;
        private Image _idleimage;

        /// <summary>
        /// Maps and borders without units, taken before the first DrawUnits; every redraw pastes
        /// this back first so old tokens and arrows disappear.
        /// </summary>
        private Image _canvas;
        /// <summary>
        /// Maps, borders and every unit except the selected one, taken on MouseDown and pasted
        /// under the dragged token on each MouseMove.
        /// </summary>
        private Image _unitcanvas;

        /// <summary>
        /// Recoloured in place on each DrawUnits call while an infiltration mission is active.
        /// </summary>
        private Image _infiltrate;

        private Image _strength;
        private Image _check;
        private Image _x;

        /// <summary>
        /// Set only by a left click on a unit with Owner 0 and cleared on left mouse up; DrawUnits
        /// skips this unit so it is drawn only at the cursor while dragged.
        /// </summary>
        private Unit _selectedUnit;
        /// <summary>
        /// Path relative to frmMain.startupPath, used as the minimap for every sea cell.
        /// </summary>
        private string _seamap;

        /// <summary>
        /// Expects the operation to hold at least two players: index 0 is drawn with the player
        /// flag and border colour, index 1 with the computer flag and colour.
        /// </summary>
        public PanelOperation(  MapManager mapmanager,
                                Operation operation,
                                string daysRemaining,
                                List<Nation> nations,
                                Campaign campaign)
        {
            InitializeComponent();

            _mapmanager = mapmanager;

            _operation = operation;
            // Image.FromFile throws when a file is absent, so each of these marker images must
            // exist under startupPath/map for the panel to be built.
            _arrowimage = Image.FromFile(frmMain.startupPath + "/map/_arrow.png");
            _unitimage  = Image.FromFile(frmMain.startupPath + "/map/_unit.png");
            _playerunitimage  = Image.FromFile(frmMain.startupPath + "/map/_playerunit.png");
            _supplyimage  = Image.FromFile(frmMain.startupPath + "/map/_supply.png" );
            _nosupplyimage  = Image.FromFile(frmMain.startupPath + "/map/_nosupply.png"  );
            _airbaseimage  = Image.FromFile(frmMain.startupPath +"/map/_airbase.png"  );

            _healthimage  = Image.FromFile(frmMain.startupPath + "/map/_health.png"  );
            _greenimage  = Image.FromFile(frmMain.startupPath +  "/map/_green.png"  );
            _idleimage = Image.FromFile(frmMain.startupPath + "/map/_idle.png");


            // Icon is appended directly to startupPath, so it is expected to be a path starting
            // with a separator.
            if (_operation.Players[0].Nation.Icon!=null){
                _playerflagimage = Image.FromFile(frmMain.startupPath + _operation.Players[0].Nation.Icon);
            }
            if (_operation.Players[1].Nation.Icon != null){
                _computerflagimage = Image.FromFile(frmMain.startupPath + _operation.Players[1].Nation.Icon);
            }
            
            _infiltrate  = Image.FromFile(frmMain.startupPath + "/map/_infiltrate.png"  );

            _strength = Image.FromFile(frmMain.startupPath + "/map/_strength.png"  );
            _check  = Image.FromFile(frmMain.startupPath + "/map/_check.png"  );
            _x  = Image.FromFile(frmMain.startupPath + "/map/_x.png"  );

            _nations = nations;

            _seamap =  "/map/_seamap.dds";

            //preload graphics that are needed....
            foreach (Unit unit in _operation.Units)
            {
                // Null or empty overlay names are skipped, and a name whose PNG is not found is
                // skipped silently, so such units get a token without an overlay.
                if (unit.Overlay != null && unit.Overlay != string.Empty)
                {
                    string filename = frmMain.startupPath + "/map/"+ unit.Overlay + ".png";
                    if (System.IO.File.Exists(filename))
                    {
                        Image overlay = Image.FromFile(filename);
                            // Several units can share an overlay name; only the first image loaded
                            // for that name is stored.
                            if (overlay != null && !this._overlays.ContainsKey(unit.Overlay)){
                                this._overlays.Add(unit.Overlay, overlay);
                            }
                    }
       

                }
            }

            // Must run after all images and _nations are set, because drawing the maps and units
            // reads them.
            displayMaps(campaign);

            this.lblDaysRemaining.Text = daysRemaining;
        }

        #region Map drawing
        public void displayMaps(Campaign campaign)
        {
            // Example: 3 columns give 3 * (200 + 20) + 20 = 680 pixels; column i then starts at i
            // * 220 + 20.
            int picwidth =  (_operation.Cols * (MAPSIZE + SPACING)) + SPACING;
            int picheight = (_operation.Rows * (MAPSIZE + SPACING)) + SPACING;

            // Replaces the whole picture on each call, so the map is rebuilt from scratch.
            picOperation.Image = new Bitmap(picwidth, picheight);

            try
            {
                Graphics g = Graphics.FromImage(picOperation.Image);
                g.Clear(Color.Black);

                //draw map together...
                for (int i = 0; i < _operation.MapCount; i++)
                {
                    // The map can be null; a sea thumbnail never uses it, and a land thumbnail
                    // with no map leaves minimapfile empty.
                    Map map = _operation.getMap(_mapmanager, i);
                    MapThumbnail thumbnail = _operation.getMapThumbnail(i);
                    int rotate = _operation.getMapRotation(i);

                    string minimapfile = string.Empty;

                    if (thumbnail.Sea)
                    {   
                        minimapfile = frmMain.startupPath + _seamap;
                    }
                    else
                    {
                        if (null != map)
                        {
                        // Removes the last three characters of the map filename and appends
                        // "minimap.dds", e.g. "maps/a.abc" becomes "maps/a.minimap.dds"; first
                        // tried under startupPath, then the bare path.
                        minimapfile = frmMain.startupPath + "/" + map.MapFilename.Remove(map.MapFilename.Length - 3) + "minimap.dds";
                        if (!System.IO.File.Exists(minimapfile))
                        {
                            minimapfile = map.MapFilename.Remove(map.MapFilename.Length - 3) + "minimap.dds";
                        }
                    }
                    }

                    // A null result means the minimap could not be loaded, which selects the
                    // placeholder below.
                    Bitmap curbitmap = ImageHandler.LoadBitmap(minimapfile);
                    if (curbitmap != null)
                    {
                        // Rotation is applied to the loaded bitmap before scaling; for 1 and 3 it
                        // swaps width and height, which changes the aspect ratio used for fitting.
                        rotateBitmap(curbitmap,rotate);
                        putMapAtPosition(  curbitmap,
                                                thumbnail,
                                                campaign);
                    }
                    else
                    {
                         // The placeholder is drawn without rotation; if it also loads as null,
                         // reading its size throws and the catch below reports the error.
                         curbitmap = ImageHandler.LoadBitmap(frmMain.startupPath + @"\map\_nominimap.dds");
                        putMapAtPosition(curbitmap, thumbnail, campaign);  
                    }
                }


                // Must follow the loop, because border positions come from the Gridtopleft values
                // that putMapAtPosition writes into each thumbnail.
                DrawBorders();
                

                // Taken before units are drawn, so it holds only maps and borders.
                _canvas = (Bitmap)picOperation.Image.Clone();

                DrawUnits();
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining drawing, leaving a partly drawn picture;
                // scrolling below still runs.
                Logger.WriteToLog("Error:" + ex.Message);
                MessageBox.Show("Error loading minimaps: " + ex.Message, "Error");
            }

            // Example: a 680-pixel-wide picture in a 653-pixel-wide box gives cx = 340 + 326 =
            // 666.
            int cx = (picwidth / 2) + (picOperation.Width/2);
            int cy = (picheight / 2) + (picOperation.Height/2);

            picOperation.ScrollTo(cx,cy);

        }

        /// <summary>
        /// GDI+ RotateFlip turns clockwise and changes the bitmap in place: edge 1 turns 270
        /// degrees, 2 turns 180, 3 turns 90, and any other value leaves it unchanged.
        /// </summary>
        public static void rotateBitmap(Bitmap bitmap, int edge)
        {
            //...rotate
            switch (edge)
            {
                case 1:
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);                        
                    break;
                case 2:
                     bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);                    
                    break;
                case 3:
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);                    
                    break;
                default:
                    break;
            }
        }    

        /// <summary>
        /// Works out whether the cell lies behind enemy lines, calls the static drawing overload
        /// with this panel's images and campaign data, then marks cells the operation says are not
        /// in supply.
        /// </summary>
        private void putMapAtPosition(  Bitmap bmpScale,  
                                        MapThumbnail thumbnail,
                                        Campaign campaign)
        {
            Graphics g = Graphics.FromImage(this.picOperation.Image);

            bool belongsToComputer = false;
            
            // Only a cell owned by player 1 with no border owned by player 0 counts as behind
            // enemy lines, which enables the airbase check.
            if (thumbnail.Owner == 1)
            {
                if (this._operation.getOwnerBorders(thumbnail, 0).Count == 0)
                {
                    //no borders, so all behind enemy lines...
                    belongsToComputer = true;                    
                }
            }

            putMapAtPosition(   bmpScale,
                                thumbnail,
                                g,
                                _playerflagimage,
                                _computerflagimage,
                                _supplyimage,
                                _airbaseimage,                                
                                campaign.Playernation,
                                campaign.Computernation,
                                _nations,
                                campaign.Date,
                                belongsToComputer);

            // Has to run after the static overload, because that call sets thumbnail.Topleft where
            // the marker is drawn.
            if (!this._operation.IsInSupply(thumbnail))
            {
                g.DrawImage(this._nosupplyimage, new Point(thumbnail.Topleft.X, thumbnail.Topleft.Y));
            }

        }

       /// <summary>
       /// Public static form for callers without campaign data; passing a null airbase and -1
       /// nations makes the airbase check always skip, so the date is never used.
       /// </summary>
       public static void putMapAtPosition(  Bitmap bmpScale,  
                                        MapThumbnail thumbnail,
                                        Graphics box,
                                        Image PlayerFlag, 
                                        Image ComputerFlag,
                                        Image SupplySource)
        {
            putMapAtPosition(   bmpScale,
                                thumbnail,
                                box,
                                PlayerFlag,
                                ComputerFlag,
                                SupplySource,
                                null,
                                -1,
                                -1,
                                null,
                                DateTime.Now,
                                false);
       }

       /// <summary>
       /// Fits the bitmap into a 200-by-200 cell keeping its aspect ratio and centres it along the
       /// shorter side. Example: a 400x300 image has ratio 0.75, so it is drawn 200x150 with 25
       /// pixels padding above; at grid position (1, 0) its top-left is (240, 45). The scaled
       /// rectangle is written back into the thumbnail, and the grid cell too, for the borders,
       /// arrows and unit drawing that read them.
       /// </summary>
       public static void putMapAtPosition(Bitmap bmpScale,
                                        MapThumbnail thumbnail,
                                        Graphics box,
                                        Image PlayerFlag,
                                        Image ComputerFlag,
                                        Image SupplySource,
                                        Image AirBase,
                                        int playerNation, 
                                        int computerNation, 
                                        List<Nation> nations,
                                        DateTime date,
                                        bool behindEnemyLines)
        {
            Point pos = thumbnail.Position;
            int height = bmpScale.Height, width = bmpScale.Width;

            //which components are larger?...surely this must exist already as a mathematical function.
            float ratio = Convert.ToSingle(height) / Convert.ToSingle(width);

            // A square image has ratio 1 and takes the else branch, filling the cell at 200x200
            // with no padding.
            if (ratio > 1)
            {
                //the height is exactly 200, width is scaled...
                int territoryWidth = Convert.ToInt32(MAPSIZE * (1 / ratio));
                int spacingHorizontal = (MAPSIZE - territoryWidth) / 2;

                int x = (pos.X * (MAPSIZE + SPACING)) + SPACING + spacingHorizontal;
                int y = (pos.Y * (MAPSIZE + SPACING)) + SPACING;

                thumbnail.Topleft = new Point(x, y);
                thumbnail.Size = new Size(territoryWidth, MAPSIZE);

                box.DrawImage(bmpScale,  new Rectangle(thumbnail.Topleft, thumbnail.Size));
            }
            else
            {
                //height is scaled, width is maxed out.
                int territoryHeight = Convert.ToInt32(MAPSIZE * ratio);
                int spacingVertical = (MAPSIZE - territoryHeight) / 2;

                int x = (pos.X * (MAPSIZE + SPACING)) + SPACING;
                int y = (pos.Y * (MAPSIZE + SPACING)) + SPACING + spacingVertical;

                thumbnail.Topleft = new Point(x, y);
                thumbnail.Size = new Size(MAPSIZE, territoryHeight);

                box.DrawImage(bmpScale,  new Rectangle(thumbnail.Topleft, thumbnail.Size));
            }


            //setup loc for grid/border(careful) - those are the same thing.
            thumbnail.Gridtopleft = new Point((pos.X * (MAPSIZE + SPACING)) + SPACING, (pos.Y * (MAPSIZE + SPACING)) + SPACING);
            // The grid cell is always the full square, whatever the scaled image size; borders,
            // arrows and the infiltration marker are placed from it.
            thumbnail.Gridsize = new Size(MAPSIZE, MAPSIZE);
            thumbnail.Gridspacing = SPACING;

            // Stays 0 when no flag is drawn, so the points text then starts near the picture's
            // left edge.
            int flagX = 0;
            // Flags and labels sit 10 pixels above the top of the scaled image, inside the gap
            // above the cell.
            int flagY = thumbnail.Topleft.Y - 10;

            // All four values are needed; the short overload fails this test, so it never draws
            // airbases.
            if (AirBase!=null && playerNation!= -1 && computerNation!=-1 && nations!=null)
            {
                if (behindEnemyLines)
                {
                    //is there an airbase mission in play...

                    bool hasAirbase = FileHandlerXML.getMapHasAirBaseMission(
                        playerNation,
                        computerNation,
                        thumbnail.MapFilename,
                        date);


                    if (hasAirbase)
                    {
                        Image airbaseimage = (Image)AirBase.Clone();
                        // Anchored so the airbase image's bottom-right corner meets the scaled
                        // minimap's bottom-right corner.
                        box.DrawImage(airbaseimage, new Point(thumbnail.Topleft.X + thumbnail.Size.Width - AirBase.Width, thumbnail.Topleft.Y + thumbnail.Size.Height - AirBase.Height));
                    }
                }
            }



            // A supply source cell gets its marker at the top-left corner of the scaled image.
            if (thumbnail.Supply && SupplySource != null)
            {
                box.DrawImage(SupplySource, new Point(thumbnail.Topleft.X, thumbnail.Topleft.Y));
            }
            //stick flag on spawn point if playerowned
            if (thumbnail.Owner == 0 && PlayerFlag != null)
            {
                // Centres the flag horizontally: e.g. Topleft.X 240, width 200 and a 30-pixel flag
                // give 240 + 100 - 15 = 325.
                flagX = thumbnail.Topleft.X + ((thumbnail.Size.Width) / 2) - (PlayerFlag.Width / 2);
                //center the flag on the pic...

                box.DrawImage(PlayerFlag, flagX, flagY, PlayerFlag.Width, PlayerFlag.Height);

            }
            else if (ComputerFlag != null)
            {
                // Reached for any owner other than 0, and also for owner 0 when there is no player
                // flag.
                flagX = thumbnail.Topleft.X + ((thumbnail.Size.Width) / 2) - (ComputerFlag.Width / 2);
                //center the flag on the pic...
                box.DrawImage(ComputerFlag, flagX, flagY, ComputerFlag.Width, ComputerFlag.Height);
            }

            // The points text starts one pixel right of the flag, 5 pixels above the flag row.
            if (thumbnail.Victorypoints > 0)
            {
                Font drawFont = new Font("Arial", 10);
                SolidBrush drawBrush = new SolidBrush(Color.White);

                int flagWidth = PlayerFlag != null ? PlayerFlag.Width : 0;

                box.DrawString("Points: " + thumbnail.Victorypoints,
                                    drawFont,
                                    drawBrush,
                                    new Point(
                                        flagX + flagWidth + 1,
                                        flagY - 5));
            }

            // Drawn at the left edge of the scaled image on the same row as the points text.
            if (thumbnail.Label != null && thumbnail.Label != string.Empty)
            {
                Font drawFont = new Font("Arial", 10);
                SolidBrush drawBrush = new SolidBrush(Color.White);
                box.DrawString(thumbnail.Label,
                                    drawFont,
                                    drawBrush,
                                    new Point(thumbnail.Topleft.X, flagY - 5));
            }
        }

        /// <summary>
        /// Replaces pixels whose red, green and blue all equal oldcolor, ignoring alpha; the new
        /// pixel takes newcolor whole, alpha included. GetPixel/SetPixel visit every pixel, so cost
        /// grows with image area.
        /// </summary>
        private static void Recolor(Bitmap bitmap, Color oldcolor, Color newcolor)
        {
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    Color pix = bitmap.GetPixel(i, j);
                    if (pix.R == oldcolor.R)
                    {
                        if (pix.G == oldcolor.G)
                        {
                            if (pix.B == oldcolor.B)
                            {
                                bitmap.SetPixel(i, j, newcolor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches on the red channel alone, so with R = 255 pure red and also white or any other
        /// colour with full red are replaced.
        /// </summary>
        private void Recolor(Bitmap bitmap, int R, Color newcolor)
        {
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    if (bitmap.GetPixel(i, j).R == R)
                    {
                        bitmap.SetPixel(i, j, newcolor);
                    }
                }
            }
        }

        #endregion

        #region Unit and border drawing

        /// <summary>
        /// For each border, draws two parallel 2-pixel lines in the middle of the gap between the
        /// two cells: side 0's colour on side 0's half and side 1's colour on the other. All
        /// coordinates come from side 0's grid cell. Example: side 0 at column 0 (Gridtopleft.X 20)
        /// with side 1 to its right gives largeline 230, so lines at x = 229 and x = 231, from 10
        /// pixels above to 10 pixels below the cell.
        /// </summary>
        private void DrawBorders()
        {
            Graphics g = Graphics.FromImage(this.picOperation.Image);
            List<MapBorder> borders = _operation.getAllBorders();
            foreach (MapBorder border in borders)
            {
                // New pens are created for each border and disposed after its two lines.
                Pen output = new Pen(_operation.Players[0].Nation.Color, 2);
                Pen input = new Pen(_operation.Players[1].Nation.Color, 2);

                MapThumbnail outputtwn = border.getOwnerSide(0);
                MapThumbnail inputtwn = border.getOwnerSide(1);

                int smallline = outputtwn.Gridtopleft.X - SPACING / 2;
                int largeline = outputtwn.Gridtopleft.X + MAPSIZE + SPACING / 2;

                int smallvertline = outputtwn.Gridtopleft.Y - SPACING / 2;
                int largevertline = outputtwn.Gridtopleft.Y + MAPSIZE + SPACING / 2;

                Point outputStart = new Point(), outputEnd = new Point(), inputStart = new Point(), inputEnd = new Point();

                // If both cells share the same position, all four points stay at (0, 0).
                if (outputtwn.Position.X < inputtwn.Position.X)
                {
                    outputStart = new Point(largeline-1, smallvertline);
                    outputEnd = new Point(largeline-1, largevertline);
                    inputStart = new Point(largeline + 1, smallvertline);
                    inputEnd = new Point(largeline + 1, largevertline);
                }
                else if (outputtwn.Position.X > inputtwn.Position.X)
                {
                    outputStart = new Point(smallline + 1, smallvertline);
                    outputEnd = new Point(smallline + 1, largevertline);
                    inputStart = new Point(smallline - 1, smallvertline);
                    inputEnd = new Point(smallline - 1, largevertline);


                }
                else if (outputtwn.Position.Y > inputtwn.Position.Y)
                {
                    outputStart = new Point(smallline, smallvertline + 1);
                    outputEnd = new Point(largeline, smallvertline + 1);
                    inputStart = new Point(smallline, smallvertline - 1);
                    inputEnd = new Point(largeline, smallvertline - 1);


                }
                else if (outputtwn.Position.Y < inputtwn.Position.Y)
                {
                    outputStart = new Point(smallline, largevertline - 1);
                    outputEnd = new Point(largeline, largevertline - 1);
                    inputStart = new Point(smallline, largevertline + 1);
                    inputEnd = new Point(largeline, largevertline + 1);

                }

                //draw the line..........

                g.DrawLine(output, outputStart, outputEnd);
                g.DrawLine(input, inputStart, inputEnd);
                output.Dispose();
                input.Dispose();

            }

        }

        /// <summary>
        /// Draws units for combat and for possible movement. 
        /// </summary>
        private void DrawUnits()
        {

            // Collects every unit that is moving, keyed by the border from its origin to its
            // current map, so arrows can be drawn after all tokens; Dictionary.Add throws if an
            // equal key is already present.
            Dictionary<MapBorder, Unit> units = new Dictionary<MapBorder, Unit>();

            Graphics g = Graphics.FromImage(this.picOperation.Image);

            foreach (Unit unit in _operation.Units)
            {
                // The selected unit is left out; MouseMove draws it at the cursor instead.
                if (!unit.Equals(_selectedUnit))
                {
                    MapThumbnail currentmap = unit.getCurrentMap(_operation);
                    int x = 0;
                    int y = 0;

                    // Builds or refreshes the token image before its size is used for centring.
                    DrawUnit(unit);

                    // A halted unit is drawn at the centre of its current map; a moving unit stays
                    // at the centre of its origin, and an arrow shows where it is going.
                    if (unit.IsHalted)
                    {
                        x = currentmap.Topleft.X + (currentmap.Size.Width / 2) - (unit.Unitimage.Width / 2);
                        y = currentmap.Topleft.Y + (currentmap.Size.Height / 2) - (unit.Unitimage.Height / 2);
                    }
                    else
                    {
                        MapThumbnail origin = unit.getMapOfOrigin(_operation);
                        x = origin.Topleft.X + (origin.Size.Width / 2) - (unit.Unitimage.Width / 2);
                        y = origin.Topleft.Y + (origin.Size.Height / 2) - (unit.Unitimage.Height / 2);


                        //just get the border this unit is supposed to take...
                        MapBorder mapborder = new MapBorder(origin, currentmap);
                        units.Add(mapborder, unit);
                    }

                    g.DrawImage(unit.Unitimage, new Point(x, y));


                    // Only idle computer-side units get this marker, centred on the token, and not
                    // while under attack.
                    if (unit.Owner == 1 && unit.IsHalted && !_operation.UnitIsBeingAttacked(unit))//don't overlap with strength
                    {
                        Point nosymbolpt = new Point((unit.Unitimage.Width - _idleimage.Width) / 2, (unit.Unitimage.Height - _idleimage.Height) / 2);
                        g.DrawImage(_idleimage, new Point(x + nosymbolpt.X, y + nosymbolpt.Y));

                    }
                }
            }



            // A working copy of the keys, so borders can be removed as handled while units.Keys is
            // iterated.
            List<MapBorder> keys = new List<MapBorder>(units.Keys);

            foreach (MapBorder border in units.Keys)
            {

                // A border already removed as the partner of an earlier one is not found here, so
                // each pair is drawn once.
                if (MapBorder.FindMapBorder(keys, border) != null)
                {
                    //return border, remove from keys


                    Unit output = units[ border];

                    keys.Remove(border);
                    //compare the inverse borders
                    MapBorder input = MapBorder.FindMapBorder(keys, border);

                    //draw arrows from origin to destination.
                    if (output.Arrowimage==null)
                    {
                        // The unit keeps its recoloured arrow, so cloning and recolouring happen
                        // only the first time it is drawn.
                        output.Arrowimage = (Image)_arrowimage.Clone();
                        this.Recolor((Bitmap)output.Arrowimage, 255, Operation.getNationById( this._nations, output.Nation).Color);
                    }
                    
                    // With no matching opposite border a single arrow is drawn; otherwise both
                    // arrows are drawn side by side and the partner key is removed.
                    if (input == null)
                    {
                        DrawArrow(output.Arrowimage, border.getOwnerSide(output.Owner), border.getOppositeSide(output.Owner), null);
                    }
                    else
                    {
                        
                        keys.Remove(input);

                        Image inputarrowimage = (Image)_arrowimage.Clone();

                        // The opposing unit is found at the destination cell's position; its arrow
                        // is cloned and recoloured fresh on each call.
                        Unit inputunit  = _operation.getUnitAtPosition(border.getOppositeSide(output.Owner).Position);
                        this.Recolor((Bitmap)inputarrowimage, 255, Operation.getNationById(this._nations, inputunit.Nation).Color);
                        DrawArrow(output.Arrowimage, border.getOwnerSide(output.Owner), border.getOppositeSide(output.Owner), inputarrowimage);


                    }

                }


            }


            

            //draw infiltrate symbol.
            if (_operation.IsInfiltrationMission)
            {
                // The marker is centred on the grid cell and raised by half the spacing; the label
                // is centred 10 pixels below the cell centre.
                MapThumbnail infiltrateTWN = _operation.getMapThumbByPosition(_operation.InfiltrationMap);
                int x = infiltrateTWN.Gridtopleft.X + infiltrateTWN.Gridsize.Width / 2;
                int y = infiltrateTWN.Gridtopleft.Y + infiltrateTWN.Gridsize.Height / 2;

                if (_infiltrate != null)
                {
                    int infiltrateX = x - _infiltrate.Width / 2;
                    int infiltrateY = y - (_infiltrate.Height / 2) - (infiltrateTWN.Gridspacing / 2);
                    Recolor((Bitmap)_infiltrate, 255, _operation.Players[0].Nation.Color);
                    g.DrawImage(_infiltrate,  new Point(infiltrateX, infiltrateY));
                }

                Font drawFont = new Font("Arial", 8);
                string drawstring = "Infiltration Mission";
                SizeF drawstringsize = g.MeasureString(drawstring, drawFont);
                int drawstringx = x - Convert.ToInt32(drawstringsize.Width) / 2;
                int drawstringy = y + 10;
                Drawing.DrawStringOutlined(drawstring, g, drawFont, drawstringx, drawstringy);
            }

        }

        /// <summary>
        /// On first use builds and caches the token: a clone of the player or other template, pure
        /// red turned to the nation colour, overlay and outlined name centred, health bar added.
        /// Later calls only redraw the health bar on the cached token, so bar changes show but the
        /// rest stays as first built.
        /// </summary>
        private void DrawUnit(Unit unit)
        {
            if (unit.Unitimage == null)
            {
                //get image for unit...
                if (unit.Player)
                {
                    
                    unit.Unitimage = (Image)this._playerunitimage.Clone();
                    Recolor((Bitmap)unit.Unitimage, Color.Red, Operation.getNationById(_nations, unit.Nation).Color);

                }
                else
                {
                    unit.Unitimage = (Image)this._unitimage.Clone();
                    Recolor((Bitmap)unit.Unitimage, Color.Red, Operation.getNationById(_nations, unit.Nation).Color);

                }

                //add overlay, if there
                Graphics g = Graphics.FromImage(unit.Unitimage);
                // Each check guards the dictionary lookup, so a unit with no overlay name or an
                // unloaded overlay simply gets none.
                if (this._overlays != null 
                    && this._overlays.Count > 0 
                    && unit.Overlay != null 
                    && this._overlays.ContainsKey(unit.Overlay)
                    && this._overlays[unit.Overlay] != null)
                {
                   Image overlay = _overlays[unit.Overlay];
                    Point overlaypoint = new Point((unit.Unitimage.Width - overlay.Width) / 2,(unit.Unitimage.Height - overlay.Height) / 2);

                    g.DrawImage(overlay, overlaypoint);
                }

                //add text marker thing for name and or division number.
                Font drawFont = new Font("Arial", 8);
                SizeF drawstringsize = g.MeasureString(unit.Name, drawFont);
                float drawstringx = (unit.Unitimage.Width / 2) - drawstringsize.Width / 2;
                float drawstringy = (unit.Unitimage.Height / 2) - drawstringsize.Height / 2;

                Drawing.DrawStringOutlined(unit.Name, g, drawFont, drawstringx, drawstringy);

                //draw healthbar on it...
                DrawHealthBar(unit, g);
            }
            else
            {
                Graphics unitGraphics = Graphics.FromImage(unit.Unitimage);
                DrawHealthBar(unit, unitGraphics);
                unitGraphics.Dispose();
            }

        }

        /// <summary>
        /// Fills a clone of the health frame from the bottom with green in proportion to
        /// AttackProbability as a percentage. Example: a 50-pixel-tall frame and probability 60
        /// give 0.6 * 48 = 28.8, rounded to 29 rows starting at y = 50 - 29 - 1 = 20, leaving one
        /// pixel of frame at top and bottom. The result is stamped onto the token at (75, 35).
        /// </summary>
        private void DrawHealthBar(Unit unit, Graphics unitGraphics)
        {
            Image health = (Image)_healthimage.Clone();
            Graphics g = Graphics.FromImage(health);

            Image currenthealth = (Image)_greenimage.Clone();
            int currenthealthheight = Convert.ToInt32((Convert.ToSingle(unit.AttackProbability)/100) * (Convert.ToSingle(_healthimage.Height)-2));
            int currenthealthy = _healthimage.Height - currenthealthheight - 1;
            g.DrawImage(currenthealth, new Rectangle(0, currenthealthy, _healthimage.Width, currenthealthheight));


            Point healthLoc = new Point(75, 35);

            //add it on
            unitGraphics.DrawImage(health, healthLoc);
            g.Dispose();
            currenthealth.Dispose();
            health.Dispose();
        }


        /// <summary>
        /// Rotates the arrow in place to face from origin to destination, draws it in the gap
        /// between the two cells, then turns it back: rightward 180 then 180, upward 90 then 270,
        /// downward 270 then 90, while leftward uses the image as loaded. A reverse arrow is turned
        /// to face the other way, and the pair is offset 12 pixels to either side.
        /// </summary>
        private void DrawArrow(Image arrow, MapThumbnail origin, MapThumbnail destination, Image reversearrow)
        {

            
            Graphics g = Graphics.FromImage(picOperation.Image);

            int x = 0;
            int y = 0;

            if (origin.Position.X < destination.Position.X)
            {
                arrow.RotateFlip(RotateFlipType.Rotate180FlipNone);
                // Example: origin grid at X 20 gives 20 + 200 - 25 + 10 = 205, i.e. 25 pixels left
                // of the gap midpoint at 230.
                x = origin.Gridtopleft.X + origin.Gridsize.Width - 25 + SPACING / 2;
                y = origin.Gridtopleft.Y + origin.Gridsize.Height / 2 - 25;

                if (reversearrow != null)
                {
                    g.DrawImage(arrow, new Point(x, y - 12));
                    g.DrawImage(reversearrow, new Point(x, y + 12));

                }
                else
                {
                    g.DrawImage(arrow, new Point(x, y));
                }
                arrow.RotateFlip(RotateFlipType.Rotate180FlipNone);            
            }
            else if (origin.Position.X > destination.Position.X)
            {
                x = origin.Gridtopleft.X - 25 - SPACING / 2;
                y = origin.Gridtopleft.Y + origin.Gridsize.Height / 2 - 25;

                if (reversearrow != null)
                {
                    reversearrow.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    g.DrawImage(arrow, new Point(x, y - 12));
                    g.DrawImage(reversearrow, new Point(x, y + 12));
                }
                else
                {
                    g.DrawImage(arrow, new Point(x, y));

                }
            }
            else if (origin.Position.Y > destination.Position.Y)
            {

                arrow.RotateFlip(RotateFlipType.Rotate90FlipNone);
                x = origin.Gridtopleft.X + origin.Gridsize.Width / 2 - 25;
                y = origin.Gridtopleft.Y - 25 - SPACING / 2;
                if (reversearrow != null)
                {
                    reversearrow.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    g.DrawImage(arrow, new Point(x - 12, y));
                    g.DrawImage(reversearrow, new Point(x + 12, y));
                }
                else
                {
                    g.DrawImage(arrow, new Point(x, y));
                }
                arrow.RotateFlip(RotateFlipType.Rotate270FlipNone);

            }
            else if (origin.Position.Y < destination.Position.Y)
            {
                arrow.RotateFlip(RotateFlipType.Rotate270FlipNone);
                x = origin.Gridtopleft.X + origin.Gridsize.Width / 2 - 25;
                y = origin.Gridtopleft.Y + origin.Gridsize.Height - 25 + SPACING / 2;
                if (reversearrow != null)
                {
                    reversearrow.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    g.DrawImage(arrow, new Point(x - 12, y));
                    g.DrawImage(reversearrow, new Point(x + 12, y));
                }
                else
                {
                    g.DrawImage(arrow, new Point(x, y));
                }
                arrow.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
        }
        #endregion

        #region mouse events

        /// <summary>
        /// A left click on a unit with Owner 0 selects it, redraws units from _canvas without it
        /// and keeps that picture in _unitcanvas for dragging. A right click on any unit draws a
        /// strength panel with seven rows, i from -1 to 5, each a check when i is at most
        /// unit.Category and a cross above it. Example: Category 2 gives four checks then three
        /// crosses. The panel stays until the next redraw from _canvas.
        /// </summary>
        private void picOperation_MouseDown(object sender, MouseEventArgs e)
        {
            //Otherwise - allow work towards unit selection....
            MapThumbnail pickedmap = _operation.getMapAtPixel(e.Location);
            if (pickedmap != null)
            {
                Unit unit = _operation.getUnitAtPosition(pickedmap.Position);
                if (unit != null)
                {
                    if (e.Button == MouseButtons.Left && unit.Owner == 0)
                    {
                        
                            _selectedUnit = unit;
                            _selectedUnit.Selected = true;
                            Graphics g = Graphics.FromImage(this.picOperation.Image);
                            g.DrawImage(this._canvas, 0, 0);
                            DrawUnits();
                            if (_unitcanvas != null)
                                _unitcanvas.Dispose();
                            // The previous drag background is disposed before being replaced, so
                            // only one copy is held.
                            _unitcanvas = (Image)this.picOperation.Image.Clone();
                        
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        Graphics g = Graphics.FromImage(this.picOperation.Image);

                        //popoup with unit attributes....
                        int x = pickedmap.Gridtopleft.X + pickedmap.Gridsize.Width / 2;
                        int y = pickedmap.Gridtopleft.Y + pickedmap.Gridsize.Height / 2;


                        //strength symbols
                        if (_strength != null)
                        {
                            int strengthX = x - _strength.Width / 2;
                            int strengthY = y - _strength.Height / 2;
                            g.DrawImage(_strength, new Point(strengthX, strengthY));

                            for (int i = -1; i < 6; i++)
                            {
                                int checkX = strengthX + 50 + 10;
                                // Rows are SPACING apart, starting at the top of the strength
                                // image, 60 pixels right of its left edge.
                                int checkY = strengthY + SPACING * (i + 1);

                                if (i > unit.Category)
                                {
                                    g.DrawImage(_x, new Point(checkX, checkY));
                                }
                                else
                                {
                                    g.DrawImage(_check, new Point(checkX, checkY));
                                }
                            }

                            this.picOperation.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the target to the selected unit and allows a drag and drop to happen.
        /// </summary>
        private void picOperation_MouseMove(object sender, MouseEventArgs e)
        {

            // Needs the left button held and a unit chosen on MouseDown, which also set
            // _unitcanvas, the clean background pasted here.
            if (e.Button == MouseButtons.Left && this._selectedUnit != null)
            {
                Graphics g = Graphics.FromImage(this.picOperation.Image);
                // Pasting the background first erases the token drawn at the previous cursor
                // position.
                g.DrawImage(_unitcanvas, 0, 0);

                int x = e.X-_selectedUnit.Unitimage.Width / 2;
                int y = e.Y-_selectedUnit.Unitimage.Height / 2;

                g.DrawImage(_selectedUnit.Unitimage, new Point(x, y));
                g.Dispose();
                this.picOperation.Refresh();

            }
        }

        private void picOperation_MouseUp(object sender, MouseEventArgs e)
        {
            // Drops the dragged unit: moveUnitTo is called only when the cursor is over a map, and
            // the selection is cleared before DrawUnits so the unit is drawn again.
            if (_selectedUnit != null && e.Button == MouseButtons.Left)
            {
                _selectedUnit.Selected = false;
                MapThumbnail pickedmap = _operation.getMapAtPixel(e.Location);
                if (pickedmap != null)
                {
                    _operation.moveUnitTo(_selectedUnit, pickedmap.Position);
                }
                _selectedUnit = null;

                Graphics g = Graphics.FromImage(this.picOperation.Image);
                g.DrawImage(this._canvas, 0, 0);
                DrawUnits();

                this.picOperation.Refresh();

            }
        }

        #endregion

        /// <summary>
        /// Pastes the clean background, replaces the displayed image with a grayscale copy of it,
        /// draws the units in colour on top and saves as PNG; the panel keeps showing this
        /// grayscale picture afterwards.
        /// </summary>
        public void SaveOperationImage(string filename)
        {
            try
            {
                Graphics g = Graphics.FromImage(this.picOperation.Image);
                g.DrawImage(this._canvas, 0, 0);
                this.picOperation.Image = Drawing.ToGrayscale(this._canvas);
                DrawUnits();
                this.picOperation.Image.Save(filename,System.Drawing.Imaging.ImageFormat.Png);
            }
            catch(Exception ex)
            {
                // A save failure is logged and shown to the user instead of being thrown to the
                // caller.
                Logger.WriteToLog("Error saving result image: " + filename + " :" + ex.Message);
                MessageBox.Show ("Error saving result image: " + filename);
            }            
        }
    }
}
