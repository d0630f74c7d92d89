/*
 * Computes card scores for an AI player from the TableauController's hides and hiddenBy maps and
 * its faced-up cards. AiCard wraps a card with its open, related and duplicate values.
 * CalculateAndGetSequences enumerates chains of matching cards by depth-first search. Sequence
 * sums its cards' open and duplicate values and takes its length as the streak. Sequences are
 * compared by their first cards only, through the dual and mask rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Raltevo.Gameplay.AI.Logic
{
    public class AiPlayerController
    {
        private class Sequence
        {
            private readonly List<AiCard> sequence;
            private readonly int open;
            private readonly int streak;
            private readonly int duplicateValue;

            /// <summary>
            /// An empty list leaves all three totals at 0, but a later IsDualOf or IsMaskOf call
            /// would index sequence[0] and throw.
            /// </summary>
            public Sequence(List<AiCard> sequence)
            {
                this.sequence = sequence;
                open = sequence.Sum(x => x.open);
                streak = sequence.Count;
                duplicateValue = sequence.Sum(x => x.duplicateValue);
            }

            public bool IsDualOf(Sequence other)
            {
                return AreDualCards(FirstCardInSequence(), other.FirstCardInSequence());
            }

            public bool IsMaskOf(Sequence other)
            {
                return AreMaskCards(FirstCardInSequence(), other.FirstCardInSequence());
            }

            private Card FirstCardInSequence()
            {
                return sequence[0].card;
            }
        }

        private class AiCard
        {
            public readonly Card card;
            public readonly int open;
            public int related;
            public readonly int duplicateValue;

            public AiCard(Card card, int open, int related, int duplicateValue)
            {
                this.card = card;
                this.open = open;
                this.related = related;
                this.duplicateValue = duplicateValue;
            }
        }

        private List<AiCard> tableauAiCards;
        private Card targetCard;
        private TableauController tableauController;
        private AiGameController aiGameController;
        private List<AiCard> facedUpAiCards;
        private AiPresenter.SequencePriority sequencePriority;

        public void InitializeAiController(List<Card> tableauCards, Card targetCard)
        {
        }

        /// <summary>
        /// Depth-first search that returns every longest chain starting from sequence. It adds and
        /// removes cards from both lists in place, so they come back unchanged. Each result is a
        /// copy of the chain taken at its dead end.
        /// </summary>
        private List<List<Card>> CalculateAndGetSequences(List<Card> sequence, List<Card> cards)
        {
            var target = sequence.Last();
            var matches = cards.FindAll(x => IsMatch(target, x));
            if (matches.Count == 0)
            {
                return new List<List<Card>> {new List<Card>(sequence)};
            }

            var resultSequences = new List<List<Card>>(matches.Count);
            foreach (var foundCard in matches)
            {
                sequence.Add(foundCard);
                cards.Remove(foundCard);
                resultSequences.AddRange(CalculateAndGetSequences(sequence, cards));
                sequence.Remove(foundCard);
                cards.Add(foundCard);
            }

            return resultSequences;
        }

        private int OpenOf(Card card)
        {
            // Counts the cards this card hides that have exactly one entry in hiddenBy. Example:
            // the card hides A and B, A is hidden only by the card, and B is hidden by the card
            // and C, so the result is 1.
            return tableauController.hides[card].Count(x => tableauController.hiddenBy[x].Count == 1);
        }

        private int RelatedOf(Card card)
        {
            return CalculateRelatedValueOf(card) - OpenOf(card);
        }

        private int CalculateRelatedValueOf(Card hiddenCard)
        {
            // Recursive: the direct hidden count plus each hidden card's own value, so a card
            // reached by two paths is counted twice. Example: X hides A and B, both hide C, and C
            // hides nothing, giving 2 + (1 + 0) + (1 + 0) = 4.
            return tableauController.hides[hiddenCard].Count +
                   tableauController.hides[hiddenCard].Sum(CalculateRelatedValueOf);
        }

        private int DuplicateValueOf(Card card)
        {
            // Counts faced-up cards of the same rank, minus one for the card itself. Three
            // faced-up sevens give 2 for each; a card that is not faced up and has no rank match
            // gives -1.
            return tableauController.FacedUpCards().Count(x => card.rank == x.rank) - 1;
        }

        private bool HasDualSequenceIn(Sequence sequence, IEnumerable<Sequence> source)
        {
            return source.Any(sequence.IsDualOf);
        }

        private bool AreAllMaskSequences(IReadOnlyList<Sequence> sequences)
        {
            // Each sequence is compared with the first one. An empty list gives true without
            // indexing, since All never runs its predicate.
            return sequences.All(x => sequences[0].IsMaskOf(x));
        }

        private static bool AreDualCards(Card x, Card y)
        {
            // The same reference is never dual, so a card is not its own dual.
            if (x == null || y == null || x == y) return false;
            return x.rank == y.rank && x.suit != y.suit;
        }

        private static bool AreMaskCards(Card x, Card y)
        {
            if (x == null || y == null) return false;
            // Unlike the dual rule, the same reference counts as a mask, so a sequence with a
            // non-null first card masks itself.
            if (x == y) return true;
            return x.rank == y.rank && x.suit == y.suit;
        }

        private static bool IsMatch(Card card1, Card card2)
        {
            // Checked in both directions, so the match is symmetric whichever way DoesAccepts
            // works.
            return card1.DoesAccepts(card2) || card2.DoesAccepts(card1);
        }
    }
}
