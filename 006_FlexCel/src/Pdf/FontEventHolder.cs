/*
 * Routes font callbacks (font data, font folder, embedding and the folder-not-found action) first
 * to one instance's handlers, then to handlers shared by every instance. TFontEventGroup holds one
 * set of handlers plus an action; TFontEvents pairs its own group with the static one and passes
 * its stored sender to each handler.
 */
using FlexCel.Render;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TFontEvents
	{
        [WeakRef]
        private object Sender;

        internal TFontEventGroup InstanceEvents;
		public TFontEvents(object aSender)
		{
			Sender = aSender;
			InstanceEvents = new TFontEventGroup();
		}

		/// <summary>
		/// Static, so it is shared by every TFontEvents, and handlers set here apply to all
		/// instances.
		/// </summary>
		internal static readonly TFontEventGroup StaticEvents = new TFontEventGroup();


	    internal bool HasOnGetFontData()
		{
			return StaticEvents.OnGetFontData != null || InstanceEvents.OnGetFontData != null;
		}

		internal void OnGetFontData(GetFontDataEventArgs fe)
		{
			if (InstanceEvents.OnGetFontData != null)
			{
				InstanceEvents.OnGetFontData(Sender, fe);
				// If the instance handler sets Applied, the static handler is skipped; otherwise
				// the static handler also runs on the same args and may overwrite them.
				if (fe.Applied) return;
			}

			if (StaticEvents.OnGetFontData != null)
			{
				StaticEvents.OnGetFontData(Sender, fe);
				if (fe.Applied) return;
			}
		}

		internal bool HasOnGetFontFolder()
		{
			return StaticEvents.OnGetFontFolder != null || InstanceEvents.OnGetFontFolder != null;
		}

		internal void OnGetFontFolder(GetFontFolderEventArgs ae)
		{
			if (InstanceEvents.OnGetFontFolder != null)
			{
				InstanceEvents.OnGetFontFolder(Sender, ae);
				if (ae.Applied) return;
			}

			if (StaticEvents.OnGetFontFolder != null)
			{
				StaticEvents.OnGetFontFolder(Sender, ae);
				if (ae.Applied) return;
			}
		}

		internal bool HasOnFontEmbed()
		{
			return StaticEvents.OnFontEmbed != null || InstanceEvents.OnFontEmbed != null;
		}

		internal void OnFontEmbed(FontEmbedEventArgs ae)
		{
			// Any instance handler ends dispatch whether or not it changed Embed, so the static
			// handler runs only when no instance handler is set.
			if (InstanceEvents.OnFontEmbed != null)
			{
				InstanceEvents.OnFontEmbed(Sender, ae);
				return;
			}

			if (StaticEvents.OnFontEmbed != null)
			{
				StaticEvents.OnFontEmbed(Sender, ae);
				return;
			}
		}
		public TPdfFontFolderNotFoundAction OnFolderNotFound
		{
			get
			{
				// Only values ordered above UseFlexCelDefault count as set, and the instance value
				// takes precedence over the static one.
				if (InstanceEvents.OnFontFolderNotFound > TPdfFontFolderNotFoundAction.UseFlexCelDefault) return InstanceEvents.OnFontFolderNotFound;
				if (StaticEvents.OnFontFolderNotFound > TPdfFontFolderNotFoundAction.UseFlexCelDefault) return StaticEvents.OnFontFolderNotFound;
				return TPdfFontFolderNotFoundAction.UseFlexCelDefault;
			}
		}
	}

	internal class TFontEventGroup
	{
		internal GetFontDataEventHandler OnGetFontData;
		internal GetFontFolderEventHandler OnGetFontFolder;
		internal FontEmbedEventHandler OnFontEmbed;
		internal TPdfFontFolderNotFoundAction OnFontFolderNotFound;

		internal TFontEventGroup()
		{
			OnGetFontData = null;
			OnGetFontFolder = null;
			OnFontEmbed = null;
			OnFontFolderNotFound = TPdfFontFolderNotFoundAction.UseFlexCelDefault;
		}
	}
}
