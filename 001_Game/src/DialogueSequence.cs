/*
 * Holds scripted dialogue as ordered lists of per-line states. Each DialogueState finds its
 * speaker's name and template in the game database by MinifigId and its text by LocKey, and
 * DialogueSequence groups those states under an id.
 */
namespace Game
{
	using Ixtarex.Engine;
	using System.Collections.Generic;

	public class DialogueState
	{
		private LocId mLocalizedString;

		public string SequenceId { get; set; }
		public string MinifigId { get; set; }
		public string Location { get; set; }
		public string Position { get; set; }
		public string Expression { get; set; }
		public string LocKey { get; set; }
		public string Colour { get; set; }
		public bool Back { get; set; }

		public bool IsSpeaking
		{
			get
			{
				return !string.IsNullOrEmpty(LocKey);
			}
		}

		/// <summary>
		/// Built lazily from LocKey and cached; it is rebuilt only when the cached value is null or
		/// reports itself not Valid, so a LocKey changed later is picked up only in those cases.
		/// </summary>
		public LocId DialogueMessage
		{
			get
			{
				if (mLocalizedString == (LocId)(string)null || !mLocalizedString.Valid)
				{
					mLocalizedString = new LocId(LocKey);
				}

				return mLocalizedString;
			}
		}

		public LocId MinifigName
		{
			get
			{
				// A null MinifigId is looked up as an empty string, and a missing database or item
				// gives no item here.
				MinifigItem item = GameDatabase.Instance?.TryGetMinifigItem(MinifigId ?? string.Empty);
				return (LocId)item?.MinifigNameLoc;
			}
		}

		public string TemplatePath
		{
			get
			{
				MinifigItem item = GameDatabase.Instance?.TryGetMinifigItem(MinifigId ?? string.Empty);
				return item?.Template;
			}
		}
	}

	public class DialogueSequence
	{
		public string Id { get; private set; }

		public List<DialogueState> States { get; private set; } = new List<DialogueState>();

		public DialogueSequence(string id)
		{
			Id = id;
		}

		public void Add(DialogueState state)
		{
			States.Add(state);
		}

		public void AddRange(IEnumerable<DialogueState> states)
		{
			States.AddRange(states);
		}

		public void Clear()
		{
			States.Clear();
		}

		/// <summary>
		/// The clone gets a new list holding the same DialogueState objects, so edits to a state
		/// show in both sequences while adding or removing states in one does not affect the other.
		/// </summary>
		public DialogueSequence Clone()
		{
			DialogueSequence clone = new DialogueSequence(Id);
			clone.AddRange(States);
			return clone;
		}

		public override string ToString()
		{
			return "Dialogue " + Id;
		}
	}
}
