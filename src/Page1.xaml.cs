/*
 * Shows a 10 by 10 height-map terrain in a WPF 3D viewport and moves a knight model across it with
 * the arrow keys. The constructor builds 100 ground blocks. SetMap then reads one height per tile
 * into mapBuf and places and stretches each block. SetKnight reads mapBuf to lift the knight onto
 * its tile, so it must run after SetMap. The knight's grid position lives in pos, which the key
 * handler, SetKnight and the camera all share; the camera sits at a fixed offset from pos so the
 * view follows the knight.
 */
namespace Tactics
{
    /// <summary>
    /// Page1.xaml にたする相界ワク
    /// </summary>
    public partial class Page1 : System.Windows.Controls.Page
    {
        /// <summary>
        /// Knight position in world units. X and Z are multiples of 100 from 0 to 900, and
        /// SetKnight recomputes Y from the tile height.
        /// </summary>
        System.Windows.Media.Media3D.Vector3D pos = new System.Windows.Media.Media3D.Vector3D(0, 0, 0);
        const int     MAP_SIZE = 10;
        /// <summary>
        /// One height per tile, indexed tj * MAP_SIZE + ti, where ti is the X column and tj the Z
        /// row. The length of 100 equals MAP_SIZE squared.
        /// </summary>
        int[]         mapBuf   = new int[100];
        /// <summary>
        /// Facing in degrees about the vertical axis. The last arrow key sets it even when the move
        /// is blocked at the edge.
        /// </summary>
        float         angle;
        System.Windows.Media.Media3D.ModelVisual3D[] ground;

        /// <summary>
        /// Page1.xaml にたする松直ワク
        /// </summary>
        public Page1()
        {
            this.InitializeComponent();
            // Without focus, the page would not receive the arrow key events. The focus is set
            // once the page is loaded, when its focus scope is the window's.
            this.Loaded += new System.Windows.RoutedEventHandler(
                this.Page1_Loaded
            );

            // Element 0 is the block from the markup. The other 99 get cloned content and a cloned
            // transform, so SetMap can move and scale each block separately.
            ground = new System.Windows.Media.Media3D.ModelVisual3D[100];
            ground[0] = this.Character_Tactics_Ground2;
            for (int i = 1; i < ground.Length; ++i)
            {
                ground[i] = new System.Windows.Media.Media3D.ModelVisual3D();
                ground[i].Content 
                    = this.Character_Tactics_Ground2.Content.Clone();

                System.Windows.Media.Media3D.Transform3D trans 
                    = this.Viewport3D_Tactics.Resources[
                        "Transform_Character_Tactics_Ground2"
                    ] as System.Windows.Media.Media3D.Transform3D;
                ground[i].Transform = trans.Clone();

                Viewport3D_Tactics.Children.Add(ground[i]);
            }

            // SetMap must come before SetKnight, which indexes mapBuf for the knight's height.
            this.SetMap( Tactics.Properties.Resources.Tactics );
            this.SetKnight();

            // カメラの搭綿を、ゲームの搭搭に皋せて設定する。
            this.Camera_Tactics.Position 
                = new System.Windows.Media.Media3D.Point3D(
                    pos.X + 2000 , pos.Y + 2100 , pos.Z + 2000);
            // With pos at the origin, the camera is at (2000, 2100, 2000) looking back along (-1,
            // -1, -1) toward the knight.
            this.Camera_Tactics.LookDirection 
                = new System.Windows.Media.Media3D.Vector3D(-1 , -1 , -1);
            this.Light_Tactics.Direction 
                = new System.Windows.Media.Media3D.Vector3D(-1 , -1 , -0.5);

            // ウィンドウのサイズが開わったら、テクスチャも開わるように皋定する。
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(
                this.Page1_SizeChanged
            );
        }

        void Page1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Input.FocusManager.SetFocusedElement(
                System.Windows.Input.FocusManager.GetFocusScope(this), this);
        }

        void Page1_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The viewbox and viewport are matched to the page's actual size on every resize.
            this.Viewbox_Tactics.Width  = this.ActualWidth;
            this.Viewbox_Tactics.Height = this.ActualHeight;
            this.Viewport3D_Tactics.Width  = this.ActualWidth;
            this.Viewport3D_Tactics.Height = this.ActualHeight;
            this.Viewbox_Tactics.UpdateLayout();
        }

        public void SetMap( string stage )
        {
            // The string needs at least 100 comma-separated integers. Fewer throws on the index,
            // any extra values are ignored, and a non-number makes Convert.ToInt32 throw.
            string[] wkMap = stage.Split( ',' );
            for ( int i = 0 ; i < mapBuf.Length ; i++ )
            {
                mapBuf[ i ] = System.Convert.ToInt32( wkMap[ i ] );
            }

            for ( int ti = 0 ; ti < MAP_SIZE ; ti++ )
            {
                for ( int tj = 0 ; tj < MAP_SIZE ; tj++ )
                {
                    // Assumes the group holds a scale at index 1 and a translate at index 3.
                    // Otherwise the as casts yield null and the property sets throw.
                    System.Windows.Media.Media3D.Transform3DGroup transGroup
                                 = ground[ tj * MAP_SIZE + ti ].Transform as System.Windows.Media.Media3D.Transform3DGroup;
                    System.Windows.Media.Media3D.ScaleTransform3D scale
                    = transGroup.Children[ 1 ] as System.Windows.Media.Media3D.ScaleTransform3D;
                    System.Windows.Media.Media3D.TranslateTransform3D translate
                    = transGroup.Children[ 3 ] as System.Windows.Media.Media3D.TranslateTransform3D;
                    
                    // For example, tile ti 3, tj 5 lands at X 300, Z 500 and uses mapBuf[53] as
                    // its Y scale.
                    translate.OffsetX = ti * 100;
                    translate.OffsetZ = tj * 100;
                    
                    scale.ScaleY = mapBuf[ tj * MAP_SIZE + ti ];
                }
            }
        }

        /// <summary>
        /// ウィンドウがキー丸力が奪われたとき發生する丸力プレビューイベントを遅らせる。
        /// </summary>
        /// <param name="e">イベント参的</param>
        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Left:
                    // X only decreases from 100 or more and only increases from 800 or less, so it
                    // stays within 0 to 900. Z follows the same rule.
                    if (pos.X >= 100)
                    {
                        pos.X -= 100;
                    }
                    angle = -90;
                    break;
                case System.Windows.Input.Key.Right:
                    if (pos.X <= 800)
                    {
                        pos.X += 100;
                    }
                    angle = 90;
                    break;
                case System.Windows.Input.Key.Up:
                    if (pos.Z >= 100)
                    {
                        pos.Z -= 100;
                    }
                    angle = 180;
                    break;
                case System.Windows.Input.Key.Down:
                    if (pos.Z <= 800)
                    {
                        pos.Z += 100;
                    }
                    angle = 0;
                    break;
            }
            // Runs for every key, including non-arrow keys, which just reapply the current
            // position and facing.
            this.SetKnight();
            // カメラの搭綿を、ゲームの搭搭に皋せて設定する。
            this.Camera_Tactics.Position
                = new System.Windows.Media.Media3D.Point3D( pos.X + 2000, pos.Y + 2100, pos.Z + 2000 );
            // 番岳に搭型を遅り、キー丸力を狂たす。
            base.OnPreviewKeyDown( e );
        }

        /// <summary>
        /// ナイトの場所・曜きを曲る
        /// </summary>
        private void SetKnight()
        {
            System.Windows.Media.Media3D.Transform3DGroup transGroup = this.Character_Tactics_BlueKnight.Transform as System.Windows.Media.Media3D.Transform3DGroup;
            // Assumes the knight's transform group has a rotation at index 2 and a translate at
            // index 3.
            System.Windows.Media.Media3D.RotateTransform3D rotate = transGroup.Children[ 2 ] as System.Windows.Media.Media3D.RotateTransform3D;
            System.Windows.Media.Media3D.TranslateTransform3D translate = transGroup.Children[ 3 ] as System.Windows.Media.Media3D.TranslateTransform3D;
            translate.OffsetX = pos.X;
            // The tile at (X/100, Z/100) gives Y = h * 50 - 50. At pos (300, _, 500) this reads
            // mapBuf[53]; a value of 3 gives Y 100, and 1 gives 0.
            pos.Y = mapBuf[ ( int )( pos.Z / 100 ) * MAP_SIZE + ( int )( pos.X / 100 ) ] * 50 - 50;
            translate.OffsetY = pos.Y;
            translate.OffsetZ = pos.Z;
            // Each call replaces the rotation about the Y axis: 0 for Down, 180 for Up, 90 for
            // Right and -90 for Left.
            rotate.Rotation = new System.Windows.Media.Media3D.AxisAngleRotation3D(
                new System.Windows.Media.Media3D.Vector3D( 0 , 1 , 0 ) , angle );
        }
    }
}
