/*
 * Plays the first match-3 level the player reaches inside the running client. The constructor
 * starts the game to the city, inits the controller, instantiates the board prefabs, waits for a
 * game and lets the items settle. Swaps scans the live board for neighbouring pairs and, by
 * simulating each swap on item ids, tells which item it would line up. Tests can then pick a move
 * of the kind they need without knowing the board layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Match3.Scripts.Graphic;
using Assets.Match3.Scripts.Managers;
using JaltaBex.Client;
using JaltaBex.Start;
using Math3Bridge;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace JaltaBex.Tests
{
    /// <summary>
    /// A shipped level played through the match-3 code, as the city's play button and the board
    /// scene join it.
    /// </summary>
    [Collection("Engine")]
    public class Match3Tests
    {
        private readonly Match3Controller _controller;

        public Match3Tests()
        {
            Client.Reset();
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
            _controller = GlobalsController.Instance.Match3Controller;
            _controller.Init();

            LoadBoard();
            Client.RunUntil(() => _controller.Game != null);
            Settle();
        }

        /// <summary>
        /// What the board scene holds: the stage with its level UI, and the helpers.
        /// </summary>
        internal static void LoadBoard()
        {
            UnityEngine.Object.Instantiate(Resources.Load<Stage>("match3/Stage"));
            UnityEngine.Object.Instantiate(Resources.Load<ResourceHelper>("match3/ResourceHelper"));
            UnityEngine.Object.Instantiate(Resources.Load<EffectsHelper>("match3/EffectsHelper"));
            UnityEngine.Object.Instantiate(Resources.Load<SoundHelper>("match3/SoundHelper"));
        }

        /// <summary>
        /// The start window's play button, up to the new level's board with its items settled.
        /// </summary>
        internal static Level PlayToBoard(Match3Controller match3)
        {
            // The game in play before the click is remembered, so the wait below ends only on a
            // new game and not on the finished one.
            var played = match3.Game;
            UnityEngine.Object.FindObjectOfType<WindowStartMatch3Controller>().PlayClick();
            Client.RunUntil(() => SceneManager.GetActiveScene().name == "Match3Scene");
            LoadBoard();
            Client.RunUntil(() => match3.Game != null && match3.Game != played);
            Client.RunFor(3);
            return ((Match3Game) match3.Game).level;
        }

        private Level Level => ((Match3Game) _controller.Game).level;

        private Shared.Bl.Match3 Rules => _controller.Match3;

        private TargetItem Target => Level.targets[0];

        private static void Settle()
        {
            Client.RunFor(5);
        }

        /// <summary>
        /// Sums the same-id runs on each side of (x, y), horizontally or vertically. A sum of 2 or
        /// more means a line of at least three with the cell itself: ids 4,4,4 across, with (x, y)
        /// in the middle, give 1 + 1 = 2. The id check comes first, and &amp;&amp; stops there, so
        /// no run is counted from an empty cell reading -1.
        /// </summary>
        private static bool Lined(Func<int, int, int> id, int x, int y)
        {
            int Run(int dx, int dy)
            {
                var n = 0;
                while (id(x + dx * (n + 1), y + dy * (n + 1)) == id(x, y))
                    n++;
                return n;
            }
            return id(x, y) >= 0 && (Run(1, 0) + Run(-1, 0) >= 2 || Run(0, 1) + Run(0, -1) >= 2);
        }

        private IEnumerable<(Cell a, Cell b, int lined)> Swaps() => Swaps(Level);

        /// <summary>
        /// Each pair of neighbours with different items, and the item that swapping them lines
        /// up three of, or -1.
        /// </summary>
        internal static IEnumerable<(Cell a, Cell b, int lined)> Swaps(Level level)
        {
            // Cells where getCell or the item is null read -1, which never lines and marks a pair
            // to skip.
            int Id(int x, int y) => level.getCell(x, y)?.childItem?.id ?? -1;
            // Only the right and lower neighbours are paired, so each adjacent pair is seen once.
            for (var x = 0; x < level.sizeX; x++)
            for (var y = 0; y < level.sizeY; y++)
            foreach (var (x2, y2) in new[] { (x + 1, y), (x, y + 1) })
            {
                if (Id(x, y) < 0 || Id(x2, y2) < 0 || Id(x, y) == Id(x2, y2))
                    continue;
                // A view of the board with the two ids exchanged, read by Lined without touching
                // the real cells.
                int Swapped(int i, int j) => i == x && j == y ? Id(x2, y2) : i == x2 && j == y2 ? Id(x, y) : Id(i, j);
                // When both cells line up, the first cell's new item is reported; -1 means the
                // swap lines nothing.
                var lined = Lined(Swapped, x, y) ? Swapped(x, y) : Lined(Swapped, x2, y2) ? Swapped(x2, y2) : -1;
                yield return (level.getCell(x, y), level.getCell(x2, y2), lined);
            }
        }

        [Fact]
        public void ASwapThatLinesThreeRemovesThemDropsItemsAndCountsTowardTheTarget()
        {
            // A swap that lines the target's own item, so the removal counts toward the target.
            var swap = Swaps().First(x => x.lined == Target.id);

            Assert.True(Level.swap(swap.a, swap.b));
            Settle();

            Assert.True(Rules.InGame);
            Assert.Equal(19, Level.stepsLeft);
            // At least the three lined items count; cascades can add more, but the target must not
            // yet be reached.
            Assert.InRange(Target.complete, 3, Target.amount - 1);
            Assert.All(Level.cells.Where(x => !x.spawn), x => Assert.NotNull(x.childItem));
        }

        [Fact]
        public void LevelOnesTutorialHoldsQueuedItemsUntilItsShownSwap()
        {
            var bomb = (int) Shared.StaticData.Types.StaticSubtypes.Bomb;
            Assert.True(Level.UI.tutorial);
            Assert.True(Level.UI.tutorialWindow.gameObject.activeSelf);
            // An item queued onto the field while the tutorial runs must stay off the board.
            Level.addToField(new Math3Bridge.DataManagers.GameItemData { id = bomb });
            Settle();
            Assert.DoesNotContain(Level.cells, x => x.childItem?.id == bomb);

            // The swap of (4,3) with (4,4) is the one the tutorial shows; making it ends the
            // tutorial and lets the queued bomb in.
            Assert.True(Level.swap(Level.getCell(4, 3), Level.getCell(4, 4)));
            Settle();

            Assert.False(Level.UI.tutorial);
            Assert.Contains(Level.cells, x => x.childItem?.id == bomb);

            // A step recorded with the cell anchor and no area shows with the area where it stands.
            Level.UI.tutorialWindow.setTutorialStep(Level, new Assets.Match3.Scripts.Utilities.Tutorial.TutorialStepMatch3
            {
                reference = "match3_tutorial_swap",
                arrowPosition = new Math3Bridge.Utilities.Point(0.6f, 0.45f),
                popupPosition = new Math3Bridge.Utilities.Point(0.5f, 0.8f),
                maskAnchor = DisplayLevelUI.ANCHOR_CELL
            }, false, null);
            Client.RunFor(1);
            Assert.True(Level.UI.tutorialWindow.gameObject.activeSelf);
        }

        [Fact]
        public void ABoardsOuterEdgesAreDrawnOnItsFirstRowAndColumn()
        {
            Transform Borders(Cell cell) => cell.renderer.gameObject.GetComponentsInChildren<Transform>().Single(x => x.name == "bordersContainer");

            var left = new Cell(Level, new Math3Bridge.DataManagers.CellData { id = 100, x = 0, y = 1, borderLeft = true });
            var top = new Cell(Level, new Math3Bridge.DataManagers.CellData { id = 100, x = 1, y = 0, borderTop = true });

            // The left border sits half a cell out at x -0.5 and the top border at y +0.5, both at
            // z -0.4.
            Assert.Equal(new Vector3(-0.5f, 0, -0.4f), Borders(left).GetChild(0).localPosition);
            Assert.Equal(new Vector3(0, 0.5f, -0.4f), Borders(top).GetChild(0).localPosition);
        }

        [Fact]
        public void ASwapThatLinesNoneIsUndone()
        {
            var swap = Swaps().First(x => x.lined < 0);
            var (a, b) = (swap.a.childItem.id, swap.b.childItem.id);

            Level.swap(swap.a, swap.b);
            Settle();

            // The items are back in place and stepsLeft is still 20, so an undone swap costs no
            // move.
            Assert.Equal((a, b), (swap.a.childItem.id, swap.b.childItem.id));
            Assert.Equal(20, Level.stepsLeft);
        }

        [Fact]
        public void ReachingTheTargetWins()
        {
            var level = Rules.Level;
            var wallet = GameManager.Instance.playerBl.Wallet;
            var gold = wallet.Gold;
            while (!Level.success)
            {
                // The loop fails once the moves run out rather than spinning on.
                Assert.True(Level.stepsLeft > 0, "the target was not reached");
                // Ordering the bool descending puts swaps that line the target's item first, then
                // any swap that lines something; First throws if nothing lines.
                var swap = Swaps().Where(x => x.lined >= 0).OrderByDescending(x => x.lined == Target.id).First();
                Level.swap(swap.a, swap.b);
                Settle();
            }
            // The moves left go off as bombs before the level ends.
            Client.RunUntil(() => Rules.Level == level + 1);

            Assert.True(WindowsStorage.IsShowing<WindowWinMatch3Controller>());
            Assert.False(Rules.InGame);
            // Beside the level's 20 gold, what the bombs cracked pays its coins.
            Assert.True(wallet.Gold > gold + 20, $"{wallet.Gold} after {gold}");
        }

        [Fact]
        public void RunningOutOfMovesLosesALife()
        {
            var lives = Rules.Lives;
            Level.stepsLeft = 1;
            // With one move left, the swap lines an item other than the target's, so the move
            // itself adds nothing to the target.
            var swap = Swaps().First(x => x.lined >= 0 && x.lined != Target.id);

            Level.swap(swap.a, swap.b);
            Settle();
            Assert.True(WindowsStorage.IsShowing<WindowLoseMatch3Controller>());
            WindowsStorage.Close<WindowLoseMatch3Controller>();

            Assert.Equal(lives - 1, Rules.Lives);
            Assert.False(Rules.InGame);
        }
    }
}
