/*
 * Lays out hand cards along a circular arc inside cardContainer and relays them out whenever a
 * card is hovered, dragged or released. Awake derives the arc radius and neighbour offsets,
 * RecalculateBasePositions fills basePositions and baseRotations, and UpdateCardPositions applies
 * hover effects and raycast padding before moving each card through CardView.SetPosition. Awake
 * must run before any layout call, because rect, arcRadius and displacementField are set there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandView:MonoBehaviour
    {
        [HideInInspector] public BattleCardManager cardManager;

        [Header("Layout Settings")]
        public float minCardSpacing;
        public float maxCardSpacing;
        public float maxSpreadAngle;

        // Arc construction
        private float arcRadius;
        private Rect rect;

        [Header("Displacement Settings")]
        public int distance1Displacement;
        public int distance2Displacement;

        [Header("References")]
        public RectTransform playSpace;
        public RectTransform clickPlaySpace;
        public RectTransform cardContainer;
        public const float HOVER_OFFSET = 120;

        // Card state
        public DetachmentState detachmentState = DetachmentState.Idle;
        public CardView detachedCard = null;
        public int[] displacementField;
        // Cache
        public List<Vector2> basePositions = new List<Vector2>();
        public List<float> baseRotations = new List<float>();

        [Header("Hover Edge Compensation")]
        public float maxRaycastPadding = 15f;
        public float hoverShiftFraction = 0.5f;

        private void Awake()
        {
            rect = cardContainer.transform.GetComponent<RectTransform>().rect;
            // Picks the radius whose arc, spanning maxSpreadAngle, drops by the container's
            // height: height equals r(1 − cos(θ/2)). For a height of 100 and 30°, r = 100 / (1 −
            // cos 15°) ≈ 2933.
            arcRadius = rect.height / (1f - Mathf.Cos(maxSpreadAngle * 0.5f * Mathf.Deg2Rad));

            // Indexed by the offset from the hovered card plus 2, so cards to its left move left
            // and cards to its right move right.
            displacementField = new int[]
            {
                -distance2Displacement,
                -distance1Displacement,
                0,
                distance1Displacement,
                distance2Displacement
            };
        }

        public bool IsInPlaySpace(Vector2 screenPoint)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(playSpace, screenPoint);
        }
        public bool IsInClickPlaySpace(Vector2 screenPoint)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(clickPlaySpace, screenPoint);
        }

        public void HoverCard(CardView card)
        {
            detachmentState = DetachmentState.Hovered;
            detachedCard = card;
            UpdateCardPositions(true);
        }

        public void DetachCard(CardView card)
        {
            detachmentState = DetachmentState.Dragged;
            detachedCard = card;
            UpdateCardPositions(false);
        }

        public void ReattachCard()
        {
            detachmentState = DetachmentState.Idle;
            detachedCard = null;
            UpdateCardPositions(true);
        }

        public void RecalculateBasePositions(int numCards)
        {
            // The total arc length is the container width held between n−1 minimum and n−1 maximum
            // spacings. For 5 cards, spacing 100–200 and width 600, this gives clamp(600, 400,
            // 800) = 600. A single card gives 0.
            float totalArcLength = Mathf.Clamp(
                rect.width,
                minCardSpacing * (numCards - 1),
                maxCardSpacing * (numCards - 1)
            );

            // Arc length divided by the radius gives the angle in radians: 600 / 2933 ≈ 0.2046 rad
            // ≈ 11.7°. Halving gives ±5.86°, and the step is −2.93°, so the angles run 5.86, 2.93,
            // 0, −2.93 and −5.86.
            float angle = Mathf.Min(maxSpreadAngle, (totalArcLength * Mathf.Rad2Deg) / arcRadius);
            float maxAngle = angle * 0.5f;
            // The Max keeps a single card from dividing by zero, and that card sits at angle 0.
            float angleIncrement = -angle / Mathf.Max(1, numCards - 1);

            basePositions.Clear();
            baseRotations.Clear();

            for (int i = 0; i < numCards; i++)
            {
                float currAngle = maxAngle + (angleIncrement * i);
                basePositions.Add(CalculateCardPosition(currAngle));
                baseRotations.Add(currAngle);
            }
        }

        public void UpdateCardPositions(bool animate = false)
        {
            // Leaves out a dragged card and any card reparented out of cardContainer. A hovered
            // card stays in the layout.
            List<CardView> activeCards = cardManager.hand
                .Where(card => detachmentState != DetachmentState.Dragged || card != detachedCard)
                .Where(card => card.transform.parent == cardContainer)
                .ToList();

            RecalculateBasePositions(activeCards.Count);

            // IndexOf returns −1 when the hovered card is not among activeCards, and then no hover
            // effects are applied.
            int detachedIndex = detachmentState == DetachmentState.Hovered
                ? activeCards.IndexOf(detachedCard)
                : -1;

            for (int i = 0; i < activeCards.Count; i++)
            {
                CardView card = activeCards[i];

                // Base values from the pre-calculated arrays
                Vector3 pos = basePositions[i];
                Quaternion rot = Quaternion.Euler(0f, 0f, baseRotations[i]);

                // Lateral displacement of the neighbours around the hovered card
                if (detachedIndex >= 0)
                {
                    // If card 3 is hovered, card 1 maps to index 0 and moves by
                    // −distance2Displacement. Card 6 maps to index 5 and does not move.
                    int displacementIndex = i - detachedIndex + 2;
                    if (displacementIndex >= 0 && displacementIndex <= 4)
                        pos.x += displacementField[displacementIndex];

                    // Hovered card: lift above the row, stand upright and shift toward the cursor
                    if (i == detachedIndex)
                    {
                        Vector2 localPoint;
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                            cardContainer,
                            Input.mousePosition,
                            null,
                            out localPoint
                        );

                        // The shift grows with the card's tilt: a centre card does not move, and
                        // edge cards move toward the cursor. At 5.86°, height 100 and fraction
                        // 0.5, the shift is about 0.102 × 50 × 0.5 ≈ 2.55. The null camera treats
                        // the screen point as a screen-space overlay canvas.
                        float shift = Mathf.Abs(Mathf.Sin(baseRotations[i] * Mathf.Deg2Rad))
                                      * rect.height * 0.5f * hoverShiftFraction;
                        pos.x += Mathf.Sign(localPoint.x - pos.x) * shift;
                        pos.y = HOVER_OFFSET;
                        rot = Quaternion.identity;
                    }
                }

                if (card.raycastImage != null)
                {
                    if (i == detachedIndex)
                    {
                        card.raycastImage.raycastPadding = Vector4.zero;
                    }
                    else
                    {
                        // Left and right padding grows from 0 at the centre to maxRaycastPadding
                        // at ±maxSpreadAngle/2. The hovered card gets none.
                        float edgeRatio = maxSpreadAngle > 0f
                            ? Mathf.Abs(baseRotations[i]) / (maxSpreadAngle * 0.5f)
                            : 0f;
                        float padding = edgeRatio * maxRaycastPadding;
                        card.raycastImage.raycastPadding = new Vector4(padding, 0f, padding, 0f);
                    }
                }

                card.SetPosition(pos, rot, animate);
                // Reordering in layout order draws each card over the one to its left. The hovered
                // card is then raised above all of them.
                card.transform.SetAsLastSibling();
            }

            if (detachedIndex >= 0)
            {
                detachedCard.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Hovers the first card in hand order that contains the cursor and has an enabled hand
        /// handler, which is not necessarily the topmost overlapping card.
        /// </summary>
        public void TriggerHoverUnderCursor()
        {
            foreach (CardView card in cardManager.hand)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(
                    (RectTransform)card.transform,
                    Input.mousePosition))
                {
                    HandCardInteractionHandler handler = card.GetComponent<HandCardInteractionHandler>();

                    if (handler == null || !handler.enabled)
                        continue;

                    card.transform.SetAsLastSibling();
                    card.ShowTooltips();
                    HoverCard(card);
                    break;
                }
            }
        }

        /// <summary>
        /// The angle is negated so that positive rotations land left of centre. Subtracting the
        /// radius puts the centre card at y = 0. At 5.86° this gives x ≈ −299.5 and y ≈ 2933 × (cos
        /// 5.86° − 1) ≈ −15.3.
        /// </summary>
        private Vector2 CalculateCardPosition(float angle)
        {
            float angleRad = -angle * Mathf.Deg2Rad;
            float x = Mathf.Sin(angleRad) * arcRadius;
            float y = Mathf.Cos(angleRad) * arcRadius - arcRadius;
            return new Vector2(x, y);
        }
    }
