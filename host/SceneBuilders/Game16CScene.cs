// The start (host/): stand-in doing Unity's part. Builds the scene "Game16C" of 16 Cards (room SC1).
namespace Host.SceneBuilders
{
    /// <summary>
    /// The GameJJ2 scene with GameJoker16C on its root "Game16C" and a table of four by four cards:
    /// Table/XY, X the rank (J, Q, K, A), Y the suit; Table/Rows/R0..R3 the suits,
    /// Table/Columns/C0..C3 the ranks.
    /// </summary>
    public static class Game16CScene
    {
        public static void Build()
        {
            GameJJ2Scene.Build<GameJoker16C>("Game16C", root => GameJJ2Scene.Table(root, 4, 4));
        }
    }
}
