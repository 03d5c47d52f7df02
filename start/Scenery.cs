// What the engine's scene files would give the game's objects: game objects with their components,
// the fields the engine's serializer never leaves null, and plain placeholders for the art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenery
{
	// Placeholder textures made since the last Sheet(), with their sizes; the scene's sheet lists them.
	private static readonly List<UISheet.Sprite> sprites = new List<UISheet.Sprite>();
	private static readonly Type[] ArtTypes = { typeof(UITexture), typeof(UIFont), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Mesh), typeof(Shader), typeof(AnimationClip) };

	// An inactive object (so no Awake runs while it is being set up), under parent if given.
	public static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent.transform;
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		T found = go.GetComponent<T>();
		return found != null ? found : go.AddComponent<T>();
	}

	// The localizers every scene has; active at once, so their tables load before anything else wakes.
	public static GameObject Localization()
	{
		GameObject go = Make("Localization", null, typeof(MenuLocalized), typeof(ItemsLocalized), typeof(ItemNamesLocalized),
			typeof(PickupsLocalized), typeof(StoryLocalized), typeof(AchievementsLocalized), typeof(ChallengeLocalized),
			typeof(TipsLocalized), typeof(NotificationsLocalized), typeof(ControlMapLocalized));
		go.SetActive(true);
		return go;
	}

	// Fills every component under root as the serializer would (see Fill), also those that filling
	// adds.
	public static void FillTree(GameObject root)
	{
		HashSet<Component> filled = new HashSet<Component>();
		bool any = true;
		while (any)
		{
			any = false;
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
			{
				if (filled.Add(c))
				{
					Fill(c);
					any = true;
				}
			}
		}
	}

	// The serializer's part: serialized fields of [Serializable] classes, arrays, lists and strings are
	// never null; art that is not set gets a placeholder; a UISlice9Texture that is not set is one on
	// the same object.
	public static void Fill(object target)
	{
		Fill(target, 0);
	}

	private static void Fill(object target, int depth)
	{
		if (target == null || depth > 7)
			return;
		for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!IsSerialized(field))
					continue;
				object value = field.GetValue(target);
				Type type = field.FieldType;
				if (value == null || (value is UnityEngine.Object && !(UnityEngine.Object)value))
				{
					value = Make(type, target);
					if (value != null)
						field.SetValue(target, value);
				}
				if (value is IList && !(value is Array && ((Array)value).Rank != 1))
				{
					IList list = (IList)value;
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null)
							list[i] = Make(element, target);
						if (list[i] != null && IsPlainSerializable(element))
							Fill(list[i], depth + 1);
					}
				}
				else if (value != null && IsPlainSerializable(type))
				{
					Fill(value, depth + 1);
					if (type.IsValueType)
						field.SetValue(target, value);
				}
			}
		}
	}

	private static bool IsSerialized(FieldInfo field)
	{
		if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
			return false;
		return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
	}

	private static bool IsPlainSerializable(Type type)
	{
		return !type.IsPrimitive && !type.IsEnum && type != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(type)
			&& type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType
			&& type.Assembly != typeof(GameObject).Assembly;
	}

	// What the serializer (or the art) gives a null field of this type; null for references to other
	// objects, which the scene builders set.
	private static object Make(Type type, object owner)
	{
		if (type == typeof(string))
			return string.Empty;
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		if (type == typeof(UISlice9Texture) && owner is Component)
			return Add<UISlice9Texture>(((Component)owner).gameObject);
		foreach (Type art in ArtTypes)
			if (art.IsAssignableFrom(type))
				return Art(type);
		if (IsPlainSerializable(type) && type.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(type);
		return null;
	}

	// A blank placeholder of an art type.
	public static UnityEngine.Object Art(Type type)
	{
		if (type == typeof(UIFont))
			return Resources.Load("UI/Font") as UIFont;
		if (type == typeof(UITexture))
			return Texture();
		if (type == typeof(Texture) || type == typeof(Texture2D))
			return new Texture2D(64, 64);
		return (UnityEngine.Object)Activator.CreateInstance(type);
	}

	// A blank texture of width x height sheet units (a unit is UIManager.UnitSize points, the UI is
	// 160 units high), on its own atlas until a UIManager loads the scene's sheet.
	public static UITexture Texture(float width = 16, float height = 16)
	{
		UITexture texture = ScriptableObject.CreateInstance<UITexture>();
		texture.Atlas = new Texture2D(1, 1);
		texture.Rectangle = new Rect(0, 0, 1, 1);
		texture.Width = (int)(width * 4);
		texture.Height = (int)(height * 4);
		sprites.Add(new UISheet.Sprite { Texture = texture, Rectangle = new Rect(0, 0, width, height) });
		return texture;
	}

	// A full-screen background (the 16:9 UI's size) and a button, as the screens' art has them.
	public static UITexture Background()
	{
		return Texture(284, 160);
	}

	public static UITexture Button()
	{
		return Texture(40, 12);
	}

	// The settings' options and gameplay pages, as the settings screen and the pause menu hold them:
	// the game's languages, one quality option per graphics level, and their art (a full-screen
	// background, buttons, and row icons a row, a line of text, high).
	public static void Options(OptionsMenu2 options, GameplayMenu gameplay)
	{
		options.languages = Array.ConvertAll(new string[] { "English", "Russian", "Turkish", "Italian", "German", "Spanish", "French", "Portuguese" },
			language => new OptionsMenu2.LanguageOption { ID = language, description = (MenuLocalizedID)Enum.Parse(typeof(MenuLocalizedID), "Language_" + language) });
		options.Background = Background();
		options.GenericButton = Button();
		options.Plus = options.Minus = options.LeftArrow = options.RightArrow = Texture(5, 5);
		options.On = options.Off = Texture(12, 5);
		gameplay.QualityOptions = new GameplayMenu.GraphicsOption[]
		{
			new GameplayMenu.GraphicsOption { Name = MenuLocalizedID.Quality_Reduced, Quality = 0 },
			new GameplayMenu.GraphicsOption { Name = MenuLocalizedID.Quality_Normal, Quality = 1 },
			new GameplayMenu.GraphicsOption { Name = MenuLocalizedID.Quality_EyeCandy, Quality = 2 }
		};
		gameplay.Background = Background();
		gameplay.GenericButton = Button();
		gameplay.Plus = gameplay.Minus = gameplay.LeftArrow = gameplay.RightArrow = Texture(5, 5);
		gameplay.On = gameplay.Off = Texture(12, 5);
	}

	// The UI sheet "UI/Sheet" plus a sprite for each placeholder made since the last call, so
	// that all of a scene's art shares one atlas as the game's sheets do. Without the sheet's own
	// font and sprites when withFont is false (a UIManager clears the atlas of its sheets' art when
	// it goes).
	public static UISheet Sheet(bool withFont)
	{
		UISheet sheet = UnityEngine.Object.Instantiate(Resources.Load("UI/Sheet")) as UISheet;
		if (!withFont)
		{
			sheet.Fonts = new UISheet.BitmapFont[0];
			sheet.Sprites = new UISheet.Sprite[0];
		}
		List<UISheet.Sprite> all = new List<UISheet.Sprite>(sheet.Sprites);
		all.AddRange(sprites);
		sheet.Sprites = all.ToArray();
		sprites.Clear();
		return sheet;
	}
}
