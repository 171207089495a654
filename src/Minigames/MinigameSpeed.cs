/*
 * Runs a timed line-tracing minigame: two lines grow in segments from random spawn points toward
 * the right border, and the player scores by clicking floating targets while the lines touch them.
 * Start sets up the play area and eight floaties spread over a grid of border cells. StartMinigame
 * builds each line's points, speeds and segment colliders. The start button begins a countdown,
 * and Update then moves the line ends frame by frame, with the second line held back by a delay.
 * When both lines reach their last point, the colliders are destroyed. After a finishing delay the
 * results are sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Minigames
{
    /// <summary>
    /// Game state lives in flags read by Update: _waitAndPlay (countdown before drawing),
    /// _currentlyPlaying (lines moving) and _waitAndEnd (countdown before results), all timed by
    /// the shared _timer.
    /// </summary>
    public class MinigameSpeed : Minigame, IMinigameSpeed
    {
        [SerializeField] private GameObject StartButton = null;
        [SerializeField] private LineRenderer Line1 = null;
        [SerializeField] private LineRenderer Line2 = null;
        [SerializeField] private FloatyClickModule Floaty = null;
        [SerializeField] private Transform LineCollidersParent = null;
        [SerializeField] private GameObject LineColliderPrefab = null;
        [SerializeField] private List<Transform> LineSpawnPositions = null;
        [SerializeField] private Camera MinigameCamera = null;

        private MinigameSpeedSettings _minigameSettings;
        /// <summary>
        /// Horizontal span between the left and right borders, used for segment widths and the
        /// floaty columns.
        /// </summary>
        private float _maxDistanceLR;
        /// <summary>
        /// Three quarters of the vertical span, used as the largest vertical step of a segment and
        /// for the floaty rows.
        /// </summary>
        private float _maxDistanceUD;
        private float _timer;
        private bool _gameStarted;
        private bool _waitAndPlay;
        private bool _currentlyPlaying;
        private bool _waitAndEnd;
        private int _linesCompleted;
        /// <summary>
        /// Spawn index used by the first line, so the second line picks another; -1 means none
        /// taken yet.
        /// </summary>
        private int _takenSpawnIndex;
        private float _rendererWidth;

        private FloatyClickModule _floatyClickModule;

        private SegmentedLine _segmentedLine1;
        private SegmentedLine _segmentedLine2;
        private FloatyClickModule[] _floatyArray;

        private void Start()
        {
            _minigameSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<MinigameSpeedSettings>();
            SetHint(_minigameSettings);
            // GameBordersLRUD holds left, right, up and down as x, y, z, w; e.g. left -5 and right
            // 5 give _maxDistanceLR 10, up 4 and down -4 give _maxDistanceUD 8 * 3 / 4 = 6.
            _maxDistanceLR = Mathf.Abs(_minigameSettings.GameBordersLRUD.y) + Mathf.Abs(_minigameSettings.GameBordersLRUD.x);
            _maxDistanceUD = (Mathf.Abs(_minigameSettings.GameBordersLRUD.w) + Mathf.Abs(_minigameSettings.GameBordersLRUD.z)) * 3 / 4;
            gameObject.SetActive(false);
            HidePointsPopup();

            _segmentedLine1 = new SegmentedLine(Line1);
            _segmentedLine2 = new SegmentedLine(Line2);

            Vector4 borders =
                new Vector4(
                    _minigameSettings.GameBordersLRUD.x + _minigameSettings.BorderOffsetForFloaties.x,
                    _minigameSettings.GameBordersLRUD.y + _minigameSettings.BorderOffsetForFloaties.y,
                    _minigameSettings.GameBordersLRUD.z + _minigameSettings.BorderOffsetForFloaties.z,
                    _minigameSettings.GameBordersLRUD.w + _minigameSettings.BorderOffsetForFloaties.w
                );

            // Four edges that cut the floaty area into three columns and three rows, each an outer
            // band one third of the span wide, with the middle band taking what is left.
            Vector4 floatyBordersLR = new Vector4(borders.x, borders.x + _maxDistanceLR / 3, borders.y - _maxDistanceLR / 3, borders.y);
            Vector4 floatyBordersUD = new Vector4(borders.w, borders.w + _maxDistanceUD / 3, borders.z - _maxDistanceUD / 3, borders.z);

            // The serialized Floaty is reused as element 0 and cloned for the other seven under
            // the same parent.
            _floatyArray = new FloatyClickModule[8];
            for (int i = 0; i < 8; i++)
            {
                FloatyClickModule floatyClone = Floaty;
                if (i > 0)
                {
                    floatyClone = Instantiate(Floaty, Floaty.transform.parent);
                }

                floatyClone.gameObject.SetActive(false);

                _floatyArray[i] = floatyClone;

                // Index i maps to column i % 3 and row i / 3, so the eight floaties fill cells
                // (0,0) to (1,2) and cell (2,2) stays empty; each floaty is given its cell as its
                // bounds and starts at a random point inside it.
                int x = i % 3;
                int y = i / 3;
                float Xpos = Random.Range(floatyBordersLR[x], floatyBordersLR[x + 1]);
                float Ypos = Random.Range(floatyBordersUD[y], floatyBordersUD[y + 1]);
                _floatyArray[i].Init(new Vector4(floatyBordersLR[x], floatyBordersLR[x + 1], floatyBordersUD[y], floatyBordersUD[y + 1]), _minigameSettings.FloatyRegularSpeed, _minigameSettings.FloatyBlastSpeed, this);
                _floatyArray[i].transform.localPosition = new Vector3(Xpos, Ypos, 0);
            }

            _rendererWidth = Line1.startWidth;
        }

        private void Update()
        {
            // Unscaled time keeps the countdowns running while the game's time scale is changed.
            if (_timer > 0)
            {
                _timer -= Time.unscaledDeltaTime;
            }

            if (_currentlyPlaying)
            {
                MoveEndPointTo(_segmentedLine1);

                // The second line moves only once the SecondLineDelay timer set on entering play
                // has run out.
                if (_timer <= 0)
                {
                    MoveEndPointTo(_segmentedLine2);
                }
            }

            // This check comes after the movement block, so drawing starts on the frame after the
            // preparation countdown ends.
            if (_waitAndPlay && _timer <= 0)
            {
                _waitAndPlay = false;
                _currentlyPlaying = true;
                _timer = _minigameSettings.SecondLineDelay;
            }

            if (_waitAndEnd && _timer <= 0)
            {
                _waitAndEnd = false;
                SendResults(_minigameSettings.ResultsTitle, _minigameSettings.ResultsContents);
                OnMinigameEnd();
            }
        }

        public override void StartMinigame(Competition competition)
        {
            base.StartMinigame(competition);
            // Reset before SetupLineRenderer so the first line may take any spawn point and the
            // second must avoid it.
            _takenSpawnIndex = -1;
            _score = 0;
            _linesCompleted = 0;
            _gameStarted = false;

            Transform floatiesParent = Floaty.transform.parent;

            // Hides every child under the floaty parent, clones included, until the start button
            // turns them back on.
            for (int i = 0; i < floatiesParent.childCount; i++)
            {
                floatiesParent.GetChild(i).gameObject.SetActive(false);
            }

            SetupLineRenderer(_segmentedLine1);
            SetupLineRenderer(_segmentedLine2);
            
            _currentCompetition = competition;
            StartButton.SetActive(true);
            gameObject.SetActive(true);

            var dialogService = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
            dialogService.ShowMessageBox(_minigameSettings.GameTitle, _minigameSettings.Instructions);
        }

        public override InputReceiverSettings GetInputModules()
        {
            return new InputReceiverSettings()
            {
                ClickableNonObjects = new List<IClickable>
                    {
                        new SpeedGameStartModule(this)
                    }
            };
        }

        public void OnStartButtonClicked()
        {
            ResetFloaties();
            StartButton.SetActive(false);
            _gameStarted = true;
            WaitAndPlay();
        }

        public bool HasGameStarted()
        {
            return _gameStarted;
        }

        public bool IsGamePlaying()
        {
            return _currentlyPlaying;
        }

        /// <summary>
        /// Each line touching the clicked floaty adds PointsPerHit, so a floaty on both lines
        /// scores double; a click touching neither line does nothing.
        /// </summary>
        public void OnFloatyClick(FloatyClickModule floatyClickModule, bool line1Clicked, bool line2Clicked)
        {
            if (!line1Clicked && !line2Clicked)
            {
                return;
            }

            _floatyClickModule = floatyClickModule;

            int addedPoints = 0;
            if (line1Clicked)
            {
                addedPoints += _minigameSettings.PointsPerHit;
            }

            if (line2Clicked)
            {
                addedPoints += _minigameSettings.PointsPerHit;
            }

            SpawnPoints(_floatyClickModule.transform.position, addedPoints);
            BlastFloaties();
        }

        private void ResetFloaties()
        {
            foreach (FloatyClickModule floaty in _floatyArray)
            {
                floaty.gameObject.SetActive(true);
                floaty.Unpin();
            }
        }

        private void InstantiateSegmentColliders(SegmentedLine line)
        {
            line.LineColliders = new List<GameObject>();
            bool isLine1 = line == _segmentedLine1;

            // One collider per possible segment plus one, because the point count never exceeds
            // MaxLineDirectionChanges + 1; these are created anew on each start and destroyed in
            // WaitAndEnd.
            for (int i = 0; i < _minigameSettings.MaxLineDirectionChanges + 1; i++)
            {
                line.LineColliders.Add(Instantiate(LineColliderPrefab, LineCollidersParent));
                line.LineColliders[i].GetComponent<SegmentCollider>().IsLine1 = isLine1;
            }
        }

        /// <summary>
        /// Collider 0 follows the growing tip of the line and starts at a fixed parked position
        /// until the first move places it; the colliders for finished segments stay off until their
        /// segment completes.
        /// </summary>
        private void DisableSegmentColliders(SegmentedLine line)
        {
            line.LineColliders[0].transform.localPosition = new Vector3(30, 30, 0);
            line.LineColliders[0].SetActive(true);

            for (int i = 1; i < _minigameSettings.MaxLineDirectionChanges + 1; i++)
            {
                line.LineColliders[i].SetActive(false);
            }
        }

        private void BlastFloaties()
        {
            foreach (FloatyClickModule floaty in _floatyArray)
            {
                if (floaty == _floatyClickModule)
                {
                    floaty.PinDown();
                }
                else
                {
                    // Each other floaty is pushed straight away from the clicked one by a fixed
                    // distance, e.g. a floaty 2 units to its right moves to 2 +
                    // FloatyBlastDistanceFromCurrentPosition units right.
                    Vector3 targetPos = (floaty.transform.localPosition - _floatyClickModule.transform.localPosition).normalized * _minigameSettings.FloatyBlastDistanceFromCurrentPosition + floaty.transform.localPosition;
                    floaty.SetTargetPos(targetPos);
                }
            }
        }

        private void SpawnPoints(Vector3 pos, int points)
        {
            _score += points;

            Vector3 pointCenteredPos = MinigameCamera.WorldToScreenPoint(pos);
            int screenWidth = Screen.width;

            // The popup is placed relative to the screen centre, after removing the camera
            // viewport's x offset, and is raised 100 pixels above the hit.
            MakePointPopUp(points, new Vector2(pointCenteredPos.x - MinigameCamera.rect.x * screenWidth - screenWidth / 2, pointCenteredPos.y + 100));
        }

        private void WaitAndPlay()
        {
            _timer = _minigameSettings.PreparationAnimationDuration;
            _waitAndPlay = true;
        }

        private void SetupLineRenderer(SegmentedLine line)
        {
            line.TargetPoints.Clear();
            line.LineSpeeds.Clear();
            line.IsActive = true;

            SetInitialPoints(line);
            GenerateLinePoints(line);
            GenerateLineSpeeds(line);
            InstantiateSegmentColliders(line);
            DisableSegmentColliders(line);
            PrepareFirstTarget(line);
        }

        private void SetInitialPoints(SegmentedLine line)
        {
            int spawnIndex;

            spawnIndex = Random.Range(0, LineSpawnPositions.Count);

            // The first call records its pick; the second call keeps rolling until it gets a
            // different index.
            if (_takenSpawnIndex == -1)
            {
                _takenSpawnIndex = spawnIndex;
            }
            else
            {
                while (spawnIndex == _takenSpawnIndex)
                {
                    spawnIndex = Random.Range(0, LineSpawnPositions.Count);
                }
            }

            Vector3 pos = LineSpawnPositions[spawnIndex].localPosition;

            line.TargetPoints.Add(pos);
            // Both renderer positions start at the spawn point, so the line grows from zero
            // length.
            line.Renderer.positionCount = 2;
            line.Renderer.SetPosition(0, pos);
            line.Renderer.SetPosition(1, pos);
        }

        private void GenerateLinePoints(SegmentedLine line)
        {
            // Unity's integer Random.Range excludes its upper bound, so a line has from
            // MinLineDirectionChanges up to MaxLineDirectionChanges - 1 turns, and that many
            // points after the spawn.
            int lineDirectionChanges = Random.Range(_minigameSettings.MinLineDirectionChanges, _minigameSettings.MaxLineDirectionChanges);
            float distanceTotal = 0;
            float maxDistancePerSegment = _maxDistanceLR / lineDirectionChanges;
            // startUp picks whether even or odd steps go up, so segments alternate up and down
            // from a random first direction.
            int startUp = Random.Range(0, 2);
            List<Vector3> tmpList = line.TargetPoints;

            for (int i = 0; i < lineDirectionChanges; i++)
            {
                float centerToTop = Random.Range(0.2f, _maxDistanceUD);

                bool isUp = i % 2 == startUp;

                if (isUp)
                {
                    // Vertical steps are clamped to the up and down borders, e.g. a point at y 3
                    // going up by 2 with an up border of 4 lands at 4.
                    centerToTop = tmpList[i].y + centerToTop;

                    if (centerToTop > _minigameSettings.GameBordersLRUD.z)
                    {
                        centerToTop = _minigameSettings.GameBordersLRUD.z;
                    }
                }
                else
                {
                    centerToTop = tmpList[i].y - centerToTop;

                    if (centerToTop < _minigameSettings.GameBordersLRUD.w)
                    {
                        centerToTop = _minigameSettings.GameBordersLRUD.w;
                    }
                }

                // The last point is always placed on the right border, whatever distance is left,
                // so every line ends at the same x.
                if (i == lineDirectionChanges - 1)
                {
                    tmpList.Add(new Vector3(_minigameSettings.GameBordersLRUD.y, centerToTop));
                }
                else
                {
                    float xDelta = 0;

                    // Once the total x reaches one unit short of the span, later points advance by
                    // only the minimum distance.
                    if (distanceTotal + 1 >= _maxDistanceLR)
                    {
                        xDelta = _minigameSettings.MinSegmentDistance;
                    }
                    else
                    {
                        xDelta = Random.Range(_minigameSettings.MinSegmentDistance, maxDistancePerSegment + _minigameSettings.MinSegmentDistance);
                    }

                    distanceTotal += xDelta;
                    tmpList.Add(new Vector3(tmpList[tmpList.Count - 1].x + xDelta, centerToTop));
                }
            }
        }

        private void GenerateLineSpeeds(SegmentedLine line)
        {
            int pointsCount = line.TargetPoints.Count;
            // Time per segment, e.g. LineTravelTime 6 with 4 points gives 2 per segment, so delta
            // / segmentSpeed is the length covered per unit of that time.
            float segmentSpeed = _minigameSettings.LineTravelTime / (pointsCount - 1);
            int halfway = pointsCount / 2;
            float delta = 0;

            for (int i = 0; i < pointsCount - 1; i++)
            {
                if (i < pointsCount)
                {
                    delta = (line.TargetPoints[i] - line.TargetPoints[i + 1]).magnitude;
                }

                int sign = 1;

                // Segments in the first half get a random deviation subtracted and the rest get it
                // added, e.g. with 4 points segments 0 and 1 are slowed and segment 2 is sped up;
                // the shuffle then scatters these speeds over the segments.
                if (i < halfway)
                {
                    sign = -1;
                }

                line.LineSpeeds.Add(sign * Random.Range(0, _minigameSettings.LineSpeedDeviation) + delta / segmentSpeed);
            }

            Shuffle(line.LineSpeeds);
        }

        private void Shuffle(List<float> list)
        {
            int listLength = list.Count;
            int n = listLength;

            while (n > 0)
            {
                n--;
                // Every position from the end down to 0 is swapped with a random position anywhere
                // in the list.
                int k = Random.Range(0, listLength);
                float value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        private void PrepareFirstTarget(SegmentedLine line)
        {
            // Index 1 is the first point being moved toward; the renderer's position at this index
            // is the moving tip.
            line.SegmentIndex = 1;
            line.SegmentProgress = 0f;
        }

        private void MoveEndPointTo(SegmentedLine line)
        {
            if (line.SegmentIndex >= line.TargetPoints.Count)
            {
                return;
            }

            List<Vector3> points = line.TargetPoints;
            LineRenderer renderer = line.Renderer;

            // The tip is the lerp from the previous point to the target by SegmentProgress, and
            // collider 0 is stretched from the previous point to the tip.
            var nextPosition = Vector3.Lerp(points[line.SegmentIndex - 1], points[line.SegmentIndex], line.SegmentProgress);
            renderer.SetPosition(line.SegmentIndex, nextPosition);
            AdjustCollider(line.LineColliders[0], line.TargetPoints[line.SegmentIndex - 1], nextPosition);
            if (line.SegmentProgress >= 1)
            {
                // On reaching the target, the renderer gains one position, fixed at the reached
                // point, to serve as the next tip.
                renderer.positionCount = line.SegmentIndex + 2;
                renderer.SetPosition(line.SegmentIndex, points[line.SegmentIndex]);
                if (line.SegmentIndex < renderer.positionCount)
                {
                    renderer.SetPosition(line.SegmentIndex + 1, points[line.SegmentIndex]);
                }

                ActivateColliderOfCompletedSegment(line);

                line.SegmentIndex++;
                // A line that reaches its last point stops moving, and the second line to finish
                // ends play and starts the finish countdown.
                if (line.SegmentIndex == points.Count)
                {
                    _linesCompleted++;
                    if (_linesCompleted == 2)
                    {
                        _currentlyPlaying = false;
                        WaitAndEnd();
                    }

                    return;
                }

                line.SegmentProgress = 0;
            }
            else
            {
                // Progress grows per frame by LineBaseSpeed times this segment's speed, not by
                // elapsed time, so it can pass 1; the next call draws the tip past the point
                // before snapping it back.
                line.SegmentProgress += _minigameSettings.LineBaseSpeed * line.LineSpeeds[line.SegmentIndex - 1];
            }
        }

        private void ActivateColliderOfCompletedSegment(SegmentedLine line)
        {
            // Collider at index SegmentIndex covers the segment just finished, between points
            // SegmentIndex - 1 and SegmentIndex.
            GameObject segmentCollider = line.LineColliders[line.SegmentIndex];

            segmentCollider.SetActive(true);

            AdjustCollider(segmentCollider, line.TargetPoints[line.SegmentIndex - 1], line.TargetPoints[line.SegmentIndex]);
        }

        private void AdjustCollider(GameObject segmentCollider, Vector3 startPoint, Vector3 endPoint)
        {
            Vector3 delta = endPoint - startPoint;
            segmentCollider.transform.localPosition = (endPoint + startPoint) / 2;
            // The box's local up axis is turned along the segment and its height is set to the
            // segment length, with the line width as its width.
            segmentCollider.transform.rotation = Quaternion.FromToRotation(Vector3.up, delta);

            segmentCollider.GetComponent<BoxCollider>().size = new Vector3(_rendererWidth, Mathf.Abs(delta.magnitude), 1);
        }

        private void WaitAndEnd()
        {
            _timer = _minigameSettings.FinishUpAnimationDuration;
            _waitAndEnd = true;
            DestroyColliders(_segmentedLine1);
            DestroyColliders(_segmentedLine2);
        }

        private void DestroyColliders(SegmentedLine line)
        {
            foreach (GameObject segmentCollider in line.LineColliders)
            {
                Destroy(segmentCollider);
            }
        }
    }

    /// <summary>
    /// Per-line state shared by the drawing methods: the target points, one speed per segment, the
    /// segment colliders, and the index and 0 to 1 progress of the segment being drawn.
    /// </summary>
    public class SegmentedLine
    {
        public LineRenderer Renderer;
        public List<Vector3> TargetPoints;
        public List<GameObject> LineColliders;
        public List<float> LineSpeeds;

        public int SegmentIndex;
        public float SegmentProgress;
        public bool IsActive;

        public SegmentedLine(LineRenderer renderer)
        {
            Renderer = renderer;
            TargetPoints = new List<Vector3>();
            LineSpeeds = new List<float>();
        }
    }
}
