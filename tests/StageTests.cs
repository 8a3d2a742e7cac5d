namespace Tactics.Tests
{
    public class StageTests
    {
        /// <summary>
        /// The stage that Page1 hands to SetMap, read through the program's own resource class.
        /// </summary>
        [Xunit.Fact]
        public void StageHoldsTheHundredHeightsSetMapReads()
        {
            System.Reflection.Assembly program = System.Reflection.Assembly.LoadFrom(
                System.IO.Path.Combine( System.AppContext.BaseDirectory, "Tactics.exe" ) );
            string stage = ( string )program.GetType( "Tactics.Properties.Resources", true )
                .GetProperty( "Tactics", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic )
                .GetValue( null );

            // SetMap splits on ',' and converts the first 100 values; a height is a tile's Y scale.
            string[] wkMap = stage.Split( ',' );
            Xunit.Assert.True( wkMap.Length >= 100, "the stage holds " + wkMap.Length + " values" );
            int[] heights = new int[ 100 ];
            for ( int i = 0 ; i < 100 ; i++ )
            {
                heights[ i ] = System.Convert.ToInt32( wkMap[ i ] );
                Xunit.Assert.True( heights[ i ] >= 1, "tile " + i + " has height " + heights[ i ] );
            }
            // Walking the knight across the board must change its height.
            Xunit.Assert.Contains( heights, height => height != heights[ 0 ] );
        }
    }
}
