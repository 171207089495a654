/*
 * Runs a jewel-matching board. The player drops a dragged color onto a grid cell, and runs of one
 * color along columns, rows and both diagonal directions score points and turn Disabled. The
 * colors above those runs slide down, leaving Disabled cells at the top of each column. Every drop
 * starts a cycle: fall tweens count their completions, and the last one (or MoveDownJewels itself
 * when nothing falls) sets a flag that Update consumes to scan again, so cascades repeat until a
 * scan finds nothing. _blockDrag locks dragging for the whole cycle, and once attempts reach zero
 * a timer in Update sends the results and ends the minigame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DialogBox;
using UniRx;

namespace Minigames
{
    /// <summary>
    /// Controller of Beauty Challenge.
    /// </summary>
    public class MinigameBeauty : Minigame, IMinigameBeauty
    {
        [SerializeField]
        private Text TopText;
        [SerializeField]
        private Transform DragSprite;
        [SerializeField] 
        private Transform ReplaceableJewelsParent;
        [SerializeField] 
        private GameObject ReplaceableJewelPrefab;
        [SerializeField]
        private List<DraggableJewel> DraggableJewelsList;
        [SerializeField] 
        private Camera MinigameCamera;
        
        /// <summary>
        /// Loaded in Start. Grid size, scores and texts all come from it, so StartMinigame must not
        /// run before Start.
        /// </summary>
        private MinigameBeautySettings _minigameSettings;
        /// <summary>
        /// The camera and drag plane come from the input service on the first drag and are reused
        /// for every later pointer position.
        /// </summary>
        private Camera _minigameCamera;
        private Plane _minigamePlane;

        /// <summary>
        /// Indexed [x, y]: x picks the column and local height grows with y, so y = 0 is the lowest
        /// row, the one that colors fall toward.
        /// </summary>
        private ReplaceableJewel[,] _replaceableJewels;
        private JewelColor _draggableColor;
        private Vector3 _lastPlanePos;
        
        /// <summary>
        /// Set together with _waitAndEnd by DragEventEndPhase once attempts run out; Update counts
        /// it down and then ends the game.
        /// </summary>
        private float _endGametimer = 0f;
        private bool _waitAndEnd = false;
        
        /// <summary>
        /// True from ReplaceJewel until DragEventEndPhase, covering every fall and rescan in
        /// between.
        /// </summary>
        private bool _blockDrag = false;

        /// <summary>
        /// While true, TryAddChain awards nothing and DestroyMarkedJewels does nothing, so chains
        /// on a fresh board get recolored instead of scored.
        /// </summary>
        private bool _initialCheck;
        
        /// <summary>
        /// Fall tween counters: MoveDownJewels sets _totalFalls and OnAnimationCompleted raises
        /// _fallsAnimated. When the two meet, _animationEndedTrigger tells Update to scan again.
        /// </summary>
        private int _fallsAnimated = 0;
        private int _totalFalls = 0;
        private bool _animationEndedTrigger = false;
        /// <summary>
        /// Jewels matched by the latest scan, without repeats. ProcessCheck fills it, and
        /// DestroyMarkedJewels or RefreshColorsOfInitialChains empty it.
        /// </summary>
        private List<ReplaceableJewel> _toDestroy;

        private const float JEWEL_SCALE = 7;
        private const float GRID_WIDTH = 7.75f;
        private const float GRID_HEIGHT = 7.25f;
        
        /// <summary>
        /// Runs only if the object starts active, and then hides it until StartMinigame shows it
        /// again.
        /// </summary>
        private void Start()
        {
            _minigameSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<MinigameBeautySettings>();
            SetHint(_minigameSettings);
            _toDestroy = new List<ReplaceableJewel>();
            // Pushes every attempts value, starting with the current one, to the top text; AddTo
            // ends the subscription along with this object.
            _attemptsLeft.Subscribe(SetTryTxt).AddTo(this);
            gameObject.SetActive(false);
            HidePointsPopup();
        }

        private void Update()
        {
            // Unscaled time keeps the end delay running whatever Time.timeScale is.
            float deltaTime = Time.unscaledDeltaTime;
            if (_endGametimer > 0)
            {
                _endGametimer -= deltaTime;
            }

            if (_waitAndEnd && _endGametimer <= 0f)
            {
                _waitAndEnd = false;
                SendResults(_minigameSettings.ResultsTitle, _minigameSettings.ResultsContents);
                OnMinigameEnd();
            }

            // Set once all falls have finished. A new scan here continues the cascade, and if it
            // finds nothing, DestroyAndMoveDown closes the drag through DragEventEndPhase.
            if (_animationEndedTrigger)
            {
                _animationEndedTrigger = false;
                CheckForAllSequences();
                DestroyAndMoveDown();
            }
        }
        
        /// <summary>
        /// The board is built on the first start and reused afterwards. Each start recolors every
        /// cell at random and clears the starting chains without scoring, then resets attempts and
        /// score and shows the instructions.
        /// </summary>
        public override void StartMinigame(Competition competition)
        {
            base.StartMinigame(competition);
            _currentCompetition = competition;
            CreateReplaceableJewels();
            InitializeReplaceableJewels();
            RemoveDuplicatesFromInitialization();
            InitializeDraggableJewels();
            
            _attemptsLeft.Value = _minigameSettings.DragAttempts;
            _score = 0;
            
            gameObject.SetActive(true);
            var dialog = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
            dialog.ShowMessageBox(_minigameSettings.GameTitle, _minigameSettings.Instructions);
        }

        public override InputReceiverSettings GetInputModules()
        {
            return new InputReceiverSettings();
        }

        /// <summary>
        /// Begins a drag. The sprite takes the dragged color and starts at the jewel's position,
        /// and the pointer's point on the drag plane is kept as the reference for DragJewel.
        /// </summary>
        public void StartDragJewel(Vector3 jewelInitPos, JewelColor jewelColor, Vector2 mousePos)
        {
            _draggableColor = jewelColor;
            DragSprite.GetComponent<SpriteRenderer>().color = jewelColor.GetVisualColor();
            
            if (_minigameCamera == null)
            {
                var input = ServiceLocator.Instance.GetService<IInputReceiver>();
                _minigameCamera = input.GetCamera();
                _minigamePlane = input.GetDragPlane();
            }
            _lastPlanePos = _minigameCamera.GetPointOnPlaneFromScreenPoint(_minigamePlane, mousePos);
            DragSprite.localPosition = jewelInitPos;
            DragSprite.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Moves the sprite by how far the pointer's plane point moved since the last call, so the
        /// sprite keeps its offset from the pointer. For example, a move from (1, 2) to (1.5, 2.25)
        /// shifts it by (0.5, 0.25), with z untouched. StartDragJewel must run first to set the
        /// camera and plane.
        /// </summary>
        public void DragJewel(Vector2 mousePos)
        {
            var currentPlanePos = _minigameCamera.GetPointOnPlaneFromScreenPoint(_minigamePlane, mousePos);
            var difference = currentPlanePos - _lastPlanePos;
            DragSprite.localPosition = DragSprite.localPosition + new Vector3(difference.x, difference.y, 0f);
            _lastPlanePos = currentPlanePos;
        }
        
        /// <summary>
        /// Spends an attempt and drops the dragged color into the cell. A cell that was Disabled
        /// sits above the column's colors, so its new color falls first and the scan follows the
        /// falls; otherwise the board is scanned at once.
        /// </summary>
        public void ReplaceJewel(ReplaceableJewel replaceableJewel)
        {
            _blockDrag = true;
            _attemptsLeft.Value--;
            HideDraggableSprite();
            var cachedColor = replaceableJewel.GetColor();
            replaceableJewel.SetColor(_draggableColor);
            if (cachedColor == JewelColor.Disabled)
            {
                MoveDownJewels();
            }
            else
            {
                ProcessDrag();
            }
        }
        
        
        public void HideDraggableSprite()
        {
            DragSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// Locked when no attempts are left or while a drop's cascade is still running.
        /// </summary>
        public bool IsDraggingLocked()
        {
            return _attemptsLeft.Value <= 0 || _blockDrag;
        }

        private void CreateReplaceableJewels()
        {
            //If already created, just end.
            if (_replaceableJewels != null) 
                return;
            
            _replaceableJewels = new ReplaceableJewel[_minigameSettings.GridSizeX, _minigameSettings.GridSizeY]; 
            
            // Centers the grid on the parent. With GridSizeX 7, center.x = 8 * 7.75 / 2 = 31, so
            // the columns run from 7.75 - 31 = -23.25 to 54.25 - 31 = 23.25.
            Vector2 center = new Vector2((_minigameSettings.GridSizeX + 1 ) * GRID_WIDTH / 2f, (_minigameSettings.GridSizeY + 1) * GRID_HEIGHT / 2f);
            for (int i = 0; i < _minigameSettings.GridSizeX; i++)
            {
                for (int j = 0; j < _minigameSettings.GridSizeY; j++)
                {
                    var replaceable = Instantiate(ReplaceableJewelPrefab, ReplaceableJewelsParent);
                    replaceable.transform.localScale = new Vector3(JEWEL_SCALE, JEWEL_SCALE);
                    replaceable.transform.localPosition = new Vector3((i + 1) * GRID_WIDTH - center.x, (j + 1) * GRID_HEIGHT - center.y, 0);
                    _replaceableJewels[i, j] = replaceable.GetComponent<ReplaceableJewel>();
                }
            }
        }
        
        /// <summary>
        /// Gives every cell a random color, including cells left Disabled by an earlier session.
        /// </summary>
        private void InitializeReplaceableJewels()
        {
            for (int i = 0; i < _minigameSettings.GridSizeX; i++)
            {
                for (int j = 0; j < _minigameSettings.GridSizeY; j++)
                {
                    var rand = GetRandomColor();
                    _replaceableJewels[i, j].SetColor(rand);
                }
            }
        }
        
        /// <summary>
        /// Only the first entry's flag is checked, because all entries are initialized together;
        /// each one gets this controller and its own color's tint.
        /// </summary>
        private void InitializeDraggableJewels()
        {
            if (DraggableJewelsList[0].WasInitialized)
                return;
            
            for (int i = 0; i < DraggableJewelsList.Count; i++)
            {
                DraggableJewelsList[i].Init(this, DraggableJewelsList[i].JewelColor.GetVisualColor());
            }
        }
        
        /// <summary>
        /// Recolors chained cells at random and rescans until a full scan finds no chain. New
        /// colors can form new chains, so the number of rounds is not fixed.
        /// </summary>
        private void RemoveDuplicatesFromInitialization()
        {
            _initialCheck = true;
            CheckForAllSequences();
            while (_toDestroy.Count > 0)
            {
                RefreshColorsOfInitialChains();
                CheckForAllSequences();
            }
            _initialCheck = false;
        }

        private void ProcessDrag()
        {
            CheckForAllSequences();
            DestroyAndMoveDown();
        }

        /// <summary>
        /// When there are matches, it clears them and lets colors fall, which leads back here
        /// through Update; when there are none, the cascade is over.
        /// </summary>
        private void DestroyAndMoveDown()
        {
            if (_toDestroy.Count > 0)
            {
                _toDestroy = _toDestroy.Distinct().ToList();
                Vector3 jewelPos = MinigameCamera.WorldToScreenPoint(_toDestroy[0].transform.position);
                int length = Screen.width;
                
                DestroyMarkedJewels();
                MoveDownJewels();
            }
            else
            {
                DragEventEndPhase();
            }
        }

        /// <summary>
        /// Unlocks dragging, and when no attempts remain, starts the finish-up delay after which
        /// Update sends the results.
        /// </summary>
        private void DragEventEndPhase()
        {
            _blockDrag = false;

            if (_attemptsLeft.Value <= 0)
            {
                _endGametimer = _minigameSettings.FinishUpAnimationDuration;
                _waitAndEnd = true;
            }
        }
        
        /// <summary>
        /// Compacts each column downward. idleCaretakers holds the empty cells seen so far in the
        /// column, lowest first. Each colored cell above one of them moves its color into the
        /// lowest empty cell and becomes empty itself. For colors [A, D, D, B, C] from the bottom
        /// (D = Disabled), B goes to cell 1 and C to cell 2, giving [A, B, C, D, D] with two falls.
        /// </summary>
        private void MoveDownJewels()
        {
            _fallsAnimated = 0;
            _totalFalls = 0;
            
            for (int i = 0; i < _minigameSettings.GridSizeX; i++) //Moving per column => X array
            {
                List<ReplaceableJewel> idleCaretakers = new List<ReplaceableJewel>();

                for (int j = 0; j < _minigameSettings.GridSizeY; j++) //Moving per row => Y array
                {
                    var caretaker = _replaceableJewels[i, j];
                    if (caretaker.GetColor() != JewelColor.Disabled)
                    {
                        if (idleCaretakers.Count != 0)
                        {
                            _totalFalls += 1;
                            var animatedJewel = idleCaretakers[0];
                            var animatedJewelInitPos = animatedJewel.transform.position;
                            // The receiving jewel jumps to the source cell and tweens back to its
                            // own place, so the new color appears to fall. The tween is speed
                            // based and ignores Time.timeScale.
                            animatedJewel.transform.position = caretaker.transform.position;

                            animatedJewel.transform.DOMove(animatedJewelInitPos, _minigameSettings.FallAnimationSpeed)
                                .SetSpeedBased().SetUpdate(true)
                                .OnComplete(() =>
                                {
                                    OnAnimationCompleted();
                                    
                                    animatedJewel.transform.position = animatedJewelInitPos;
                                });
                            
                            var caretakerColor = caretaker.GetColor();
                            
                            idleCaretakers[0].SetColor(caretakerColor);
                            caretaker.SetColor(JewelColor.Disabled);
                            
                            idleCaretakers.RemoveAt(0);
                            
                            // The source cell is now empty and higher than every queued cell, so
                            // it joins the end of the queue.
                            idleCaretakers.Add(caretaker);
                        }
                    }
                    else if (caretaker.GetColor() == JewelColor.Disabled)
                    {
                        idleCaretakers.Add(caretaker);
                    }
                }
            }

            // Nothing fell, so no tween callback will arrive; the flag is set here so that Update
            // still rescans.
            if (_totalFalls == 0)
            {
                _animationEndedTrigger = true;
            }
        }
        
        private void OnAnimationCompleted()
        {
            _fallsAnimated += 1;

            if (_fallsAnimated == _totalFalls)
            {
                _animationEndedTrigger = true;
            }
        }
        
        private void RefreshColorsOfInitialChains()
        {
            foreach (var replaceableJewel in _toDestroy)
            {
                var rand = GetRandomColor();
                replaceableJewel.SetColor(rand);
            }
            
            _toDestroy.Clear();
        }
        
        /// <summary>
        /// Matches found during the initial check are left for recoloring rather than disabled.
        /// </summary>
        private void DestroyMarkedJewels()
        {
            if (_initialCheck)
                return;
            
            foreach (var replaceableJewel in _toDestroy)
            {
                DestroyJewel(replaceableJewel);
            }
            
            _toDestroy.Clear();
        }
        
        /// <summary>
        /// Each line's chains enter _toDestroy once, but a jewel in both a row chain and a column
        /// chain is scored for each. GridSizeX + GridSizeY - 1 lines per diagonal direction cover
        /// every diagonal, which is 13 each way on a 7 by 7 board.
        /// </summary>
        private void CheckForAllSequences()
        {
            //Check all COLUMNS
            for (int i = 0; i < _minigameSettings.GridSizeX; i++)
            {
                CheckColumn(i);
            }
            //Check all ROWS
            for (int i = 0; i < _minigameSettings.GridSizeY; i++)
            {
                CheckRow(i);
            }
            
            //Diagonals
            var totalDiag = _minigameSettings.GridSizeX + _minigameSettings.GridSizeY - 1;
            for (int i = 0; i < totalDiag; i++)
            {
                CheckUpLeftDiagonal(i);
                CheckUpRightDiagonal(i);
            }
        }

        /// <summary>
        /// Walks the row from x = 0 and closes the current run whenever the color changes, keeping
        /// it if it is long enough. For row [A, A, A, B, B] with GoalSequenceLength 3, the three As
        /// are kept when B appears, and the final pair is dropped after the loop.
        /// </summary>
        private void CheckRow(int row)
        {
            var foundChains = new List<ReplaceableJewel>();
            var currentChain = new List<ReplaceableJewel>();
            JewelColor currentChainColor = JewelColor.Disabled;
            
            var checkedSequence = string.Empty;
            var chainSequence = string.Empty;
            
            for (int i = 0; i < _minigameSettings.GridSizeX; i++)
            {
                var newJewel = _replaceableJewels[i, row];
                var newJewelColor = newJewel.GetColor();
                // A Disabled cell always closes the run, so runs of Disabled cells never grow past
                // one cell. Because the starting color is Disabled, the first cell closes an empty
                // run.
                if (currentChainColor != newJewelColor 
                    || newJewelColor == JewelColor.Disabled)
                {
                    // AddRange copies the jewels before currentChain is cleared, so clearing it
                    // does not empty foundChains.
                    foundChains.AddRange(TryAddChain(currentChain));
                    
                    if (currentChain.Count >= 3)
                    {
                        checkedSequence += chainSequence;
                        chainSequence = string.Empty;
                    }
                    
                    currentChain.Clear();
                    currentChainColor = newJewelColor;
                }
                chainSequence += $"[{i}, {row}] ";
                currentChain.Add(newJewel);
            }
            //For the last row
            foundChains.AddRange(TryAddChain(currentChain));

            ProcessCheck(foundChains);
        }

        /// <summary>
        /// Uses the same run logic as CheckRow, walking the column from y = 0 upward.
        /// </summary>
        private void CheckColumn(int col)
        {
            var foundChains = new List<ReplaceableJewel>();
            var currentChain = new List<ReplaceableJewel>();
            JewelColor currentChainColor = JewelColor.Disabled;

            var checkedSequence = string.Empty;
            var chainSequence = string.Empty;
            
            for (int i = 0; i < _minigameSettings.GridSizeY; i++)
            {
                var newJewel = _replaceableJewels[col, i];
                var newJewelColor = newJewel.GetColor();
                if (currentChainColor != newJewelColor 
                    || newJewelColor == JewelColor.Disabled)
                {
                    foundChains.AddRange(TryAddChain(currentChain));
                    
                    if (currentChain.Count >= 3)
                    {
                        checkedSequence += chainSequence;
                        chainSequence = string.Empty;
                    }
                    
                    currentChain.Clear();
                    currentChainColor = newJewelColor;
                }
                
                chainSequence += $"[{col}, {i}] ";
                currentChain.Add(newJewel);
            }
            //For the last col
            foundChains.AddRange(TryAddChain(currentChain));

            ProcessCheck(foundChains);
        }

        /// <summary>
        /// Covers the cells with x + y = diagonalLine and skips any that fall off the grid. On a 7
        /// by 7 board, diagonalLine 8 gives (2, 6), (3, 5) and so on up to (6, 2).
        /// </summary>
        private void CheckUpLeftDiagonal(int diagonalLine)
        {
            var foundChains = new List<ReplaceableJewel>();
            var currentChain = new List<ReplaceableJewel>();
            JewelColor currentChainColor = JewelColor.Disabled;
            int xLength = _minigameSettings.GridSizeX - 1;
            int yLength = _minigameSettings.GridSizeY - 1;

            var checkedSequence = string.Empty;
            var chainSequence = string.Empty;
            
            for (int i = 0; i < diagonalLine + 1; i++)
            {
                if (!(i > xLength || diagonalLine - i > yLength))
                {
                    var newJewel = _replaceableJewels[i, diagonalLine - i];
                    var newJewelColor = newJewel.GetColor();
                    
                    if (currentChainColor != newJewelColor 
                        || newJewelColor == JewelColor.Disabled)
                    {
                        foundChains.AddRange(TryAddChain(currentChain));

                        if (currentChain.Count >= 3)
                        {
                            checkedSequence += chainSequence;
                            chainSequence = string.Empty;
                        }

                        currentChain.Clear();
                        currentChainColor = newJewelColor;
                    }
                    chainSequence += $"[{i}, {diagonalLine - i}] ";
                    currentChain.Add(newJewel);
                }
            }
            //For the last col
            foundChains.AddRange(TryAddChain(currentChain));

            ProcessCheck(foundChains);
        }

        /// <summary>
        /// Covers the cells with x - y = GridSizeX - 1 - diagonalLine. On a 7 by 7 board,
        /// diagonalLine 0 is the single cell (6, 0), and diagonalLine 6 runs from (6, 6) down to
        /// (0, 0).
        /// </summary>
        private void CheckUpRightDiagonal(int diagonalLine)
        {
            var foundChains = new List<ReplaceableJewel>();
            var currentChain = new List<ReplaceableJewel>();
            JewelColor currentChainColor = JewelColor.Disabled;
            int xLength = _minigameSettings.GridSizeX - 1;
            int yLength = _minigameSettings.GridSizeY - 1;

            var checkedSequence = string.Empty;
            var chainSequence = string.Empty;
            
            for (int i = 0; i < diagonalLine + 1; i++)
            {
                if (xLength - i >= 0 && diagonalLine - i <= yLength)
                {
                    var newJewel = _replaceableJewels[xLength - i, diagonalLine - i];
                    var newJewelColor = newJewel.GetColor();
                    if (currentChainColor != newJewelColor
                        || newJewelColor == JewelColor.Disabled)
                    {
                        foundChains.AddRange(TryAddChain(currentChain));
                        
                        if (currentChain.Count >= 3)
                        {
                            checkedSequence += chainSequence;
                            chainSequence = string.Empty;
                        }
                        
                        currentChain.Clear();
                        currentChainColor = newJewelColor;
                    }
                    chainSequence += $"[{xLength - i}, {diagonalLine - i}] ";
                    currentChain.Add(newJewel);
                }
            }
            //For the last col
            foundChains.AddRange(TryAddChain(currentChain));

            ProcessCheck(foundChains);
        }

        /// <summary>
        /// Runs shorter than GoalSequenceLength give an empty list. Longer runs score outside the
        /// initial check, with the popup at the middle jewel's local position times 10 (index 2 for
        /// a run of 4 or 5), and the same list is returned.
        /// </summary>
        private List<ReplaceableJewel> TryAddChain(List<ReplaceableJewel> chain)
        {
            if (chain.Count < _minigameSettings.GoalSequenceLength) 
                return new List<ReplaceableJewel>();
            
            if (!_initialCheck)
                GainChainPoints(chain, chain[chain.Count / 2].transform.localPosition * 10f);
            
            return chain;
        }

        /// <summary>
        /// Contains keeps _toDestroy free of repeats where lines cross.
        /// </summary>
        private void ProcessCheck(List<ReplaceableJewel> list)
        {
            int addedCount = list.Count;
            if (addedCount == 0)
                return;
            
            int length = list.Count;
            for (int i = 0; i < length; i++)
            {
                if (!_toDestroy.Contains(list[i])) 
                    _toDestroy.Add(list[i]);
            }
        }
        
        /// <summary>
        /// Clearing only sets the color to Disabled; the object stays so that later falls can move
        /// colors into it.
        /// </summary>
        private void DestroyJewel(ReplaceableJewel replaceableJewel)
        {
            replaceableJewel.SetColor(JewelColor.Disabled);
        }

        /// <summary>
        /// Runs of 3, 4 and 5 earn Score3, Score4 and Score5. Any other length adds nothing, logs
        /// an error and still shows a +0 popup.
        /// </summary>
        private void GainChainPoints(List<ReplaceableJewel> list, Vector2 pos)
        {
            int jewelCount = list.Count;
            int amount = 0;
            if (jewelCount == 3)
            {
                amount = _minigameSettings.Score3;
            }
            else if (jewelCount == 4)
            {
                amount = _minigameSettings.Score4;
            }
            else if (jewelCount == 5)
            {
                amount = _minigameSettings.Score5;
            }
            else
            {
                Debug.LogError($"Should not reach this. Sequence length {jewelCount}");
            }
            
            _score += amount;
            MakePointPopUp(amount, pos);
        }

        private JewelColor GetRandomColor()
        {
            // The integer Range excludes its upper bound, so this yields one of the values 0 to 5
            // cast to JewelColor.
            return (JewelColor)UnityEngine.Random.Range(0, 6);
        }

        private void SetTryTxt(int d)
        {
            // TriesLeft is a format string whose {0} receives the attempts count.
            TopText.text = string.Format(_minigameSettings.TriesLeft, d);
        }
    }
}
