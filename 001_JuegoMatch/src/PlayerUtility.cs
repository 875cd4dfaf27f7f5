/*
 * Paints a player's colour atlas into whatever render target is bound, using clip-space quads for
 * the uniform, body, head, hair and glove textures and then bitmap-font text for numbers and
 * names. TryDrawHotspotNow finds a kit hotspot, DrawHotspotNow maps it into its kit piece's atlas
 * region, and DrawTextNow fits and lays out glyphs using metrics from the master database. The
 * tint colour on the shared materials is state that each step sets before drawing.
 */
using UnityEngine;
using FOX3api;

public static class PlayerUtility
{
	private static readonly int TINT_COLOR_SHADER_ID = Shader.PropertyToID("_TintColor");

	public const string TEX_EXT = ".png";

	/// <summary>
	/// The caller must bind the target first. Clip-space layout: jersey in the lower-left quarter,
	/// shorts at x 0..1 and y -1..-0.5, shoe at x -1..-0.5 and y 0..0.5, hair above the shoe, body
	/// at x -0.5..0 and y 0..0.5, glove above the body up to 0.75, and head in the upper-right
	/// quarter.
	/// </summary>
	public static void DrawColorTexture(Material opaqueSSMat, Material transparentSSMat, PlayerCreatorResourceData resData)
	{
		opaqueSSMat.SetColor(TINT_COLOR_SHADER_ID, Color.white);
		transparentSSMat.SetColor(TINT_COLOR_SHADER_ID, Color.white);
		
		ProfilerUtility.BeginSample("Rendering color textures (no font)");
		
		// Draw jersey
		MeshUtility.DrawGLQuad(new Vector2(-1f, -1f), new Vector2( 0f, 0f), opaqueSSMat, resData.UniformJerseyTex);
		
		// Draw shorts
		MeshUtility.DrawGLQuad(new Vector2( 0f, -1f), new Vector2( 1f, -0.5f), opaqueSSMat, resData.UniformShortsTex);
		
		// Draw shoe
		MeshUtility.DrawGLQuad(new Vector2(-1f,  0f), new Vector2(-0.5f,  0.5f), opaqueSSMat, resData.UniformShoeTex);
		
		// Draw hair
		if(null != resData.HairTex) 
		{
			// Hair is the only tinted piece; the tint is reset to white right after, so later
			// quads are drawn untinted.
			opaqueSSMat.SetColor(TINT_COLOR_SHADER_ID, resData.HairTint);
			MeshUtility.DrawGLQuad(new Vector2(-1f,  0.5f), new Vector2(-0.5f,  1f), opaqueSSMat, resData.HairTex);
		}
		
		opaqueSSMat.SetColor(TINT_COLOR_SHADER_ID, new Vector4(1,1,1,1));
		
		// Draw Body
		MeshUtility.DrawGLQuad(new Vector2(-0.5f, 0f), new Vector2( 0f, 0.5f), opaqueSSMat, resData.BodyTex);
		
		// Draw Head
		MeshUtility.DrawGLQuad(Vector2.zero, Vector2.one, opaqueSSMat, resData.HeadTex);

		MeshUtility.DrawGLQuad(new Vector2(-0.46679688f, -0.41796875f), new Vector2(-0.42382812f, -0.3750000f), transparentSSMat, resData.UniformCrestTex);
		
		// Draw glove ( or left hand)
		if (null != resData.UniformGloveTex)
		{	
			
			MeshUtility.DrawGLQuad(new Vector2(-0.5f, 0.5f), new Vector2(0f, 0.75f), opaqueSSMat, resData.UniformGloveTex);
		}
		ProfilerUtility.EndSample();

		ClientKit clientKit = resData.Kit;
		// Without a kit, the base textures stay in place but no numbers or names are drawn.
		if(null == clientKit)
		{
			UnityEngine.Debug.LogError("Kit is null");
			return;
		}
		
		ProfilerUtility.BeginSample("Rendering color textures (FONT)");

		// 앞 넘버
		Vector2 inputJerseyTopBackStart    = new Vector2(0.5f, 0.5f);
		// These are passed as scale and shift: jersey hotspot coordinates in 0..1 are halved and
		// unshifted, landing in UV 0..0.5, which DrawTextNow maps to clip -1..0, the jersey
		// quarter. E.g. hotspot left 0.4 becomes UV 0.2 and then clip -0.6.
		Vector2 inputJerseyTopBackEnd	   = new Vector2(0.0f, 0.0f);
		
		Vector2 inputShortsRightLegStart  = new Vector2(0.5f, 0.25f);
		// Shorts hotspots map to UV x 0.5..1 and y 0..0.25, which matches the shorts quad at clip
		// x 0..1 and y -1..-0.5.
		Vector2 inputShortsRightLegEnd = new Vector2(0.5f, 0.0f);

		// The front number is skipped when its placement is OFF, and the shorts number when its
		// placement is NONE. The back number and the name are always attempted.
		if(PlayerJerseyFrontNumberPlacement.OFF != resData.JerseyNumberFrontPlacement)
		{
			TryDrawHotspotNow(clientKit, ConfigKitHotspotsType.JERSEY, ConfigKitHotspotType.NUMBER_FRONT,resData.UniformNumber, resData.UniformJerseyNumberFrontFontColor, inputJerseyTopBackStart, inputJerseyTopBackEnd, resData.ColorRTSize, transparentSSMat,resData.JerseyNumberFrontFontTex);
		}
		
		TryDrawHotspotNow(clientKit, ConfigKitHotspotsType.JERSEY, ConfigKitHotspotType.NUMBER_BACK, resData.UniformNumber, resData.UniformJerseyNumberBackFontColor, inputJerseyTopBackStart, inputJerseyTopBackEnd, resData.ColorRTSize, transparentSSMat, resData.JerseyNumberBackFontTex );
		
		TryDrawHotspotNow(clientKit, ConfigKitHotspotsType.JERSEY, ConfigKitHotspotType.HST_BACKFRONTNAME, resData.PlayerName, resData.UniformJerseyNameFontColor, inputJerseyTopBackStart, inputJerseyTopBackEnd, resData.ColorRTSize, transparentSSMat, resData.JerseyNameFontTex );

		if(PlayerShortsNumberPlacement.NONE != resData.ShortsNumberPlacement)
		{
			TryDrawHotspotNow(clientKit, ConfigKitHotspotsType.SHORTS, ConfigKitHotspotType.HST_RIGHTLEG, resData.UniformNumber, resData.UniformShortsNumberFontColor, inputShortsRightLegStart, inputShortsRightLegEnd, resData.ColorRTSize, transparentSSMat, resData.ShortsNumberFontTex );
		}
		
		ProfilerUtility.EndSample();
	}
	
	static void TryDrawHotspotNow( ClientKit kit, ConfigKitHotspotsType kitPieceType, ConfigKitHotspotType hotspotType, string text, Color col, Vector2 scale, Vector2 shift, int targetTexSize, Material transparentSSMat, Texture2D fontTexture)
	{
		ClientKitPiece kitPiece = null;
		
		// A kit with no pieces, or without the requested piece type, draws nothing.
		if(null == kit.ClientKitPieces)
		{
			return;
		}
		
		if(false == kit.ClientKitPieces.TryGet(kitPieceType, out kitPiece) )
		{
			return;
		}
		
		ClientKitHotspot hotspot = kitPiece.ClientKitHotspots[hotspotType];
		
		DrawHotspotNow(hotspot, text, col, scale, shift, targetTexSize, transparentSSMat, fontTexture);
	}
	
	static void DrawHotspotNow( ClientKitHotspot hotspot, string text, Color col, Vector2 scale, Vector2 shift, int targetTexSize, Material transparentSSMat, Texture2D fontTexture)
	{
		// Hotspots are relative to a 1 x 1 texture, hence the scale and shift
		Vector2 textUVStart = Vector2.Scale(new Vector2(hotspot.left, hotspot.top), scale) + shift;
		Vector2 textUVEnd   = Vector2.Scale(new Vector2(hotspot.right, hotspot.bottom), scale) + shift;
		
		// The tint carries the text colour, while the font texture supplies the glyph shapes.
		transparentSSMat.SetColor(TINT_COLOR_SHADER_ID, col);
		
		DrawTextNow(textUVStart, textUVEnd, targetTexSize, text, transparentSSMat, fontTexture);
	}
	
	static void DrawTextNow(Vector2 targetUVStart, Vector2 targetUVEnd, int targetTexSize, string text, Material transparentSSMat, Texture2D fontTexture)
	{
		// targetTexel is one target pixel in UV units. The signs let a hotspot have its corners in
		// either order; every later horizontal or vertical offset is multiplied by them.
		float targetTexel = 1f / targetTexSize;
		float deltaX = Mathf.Abs(targetUVEnd.x - targetUVStart.x);
		float deltaY = Mathf.Abs(targetUVEnd.y - targetUVStart.y);
		float signX = Mathf.Sign(targetUVEnd.x - targetUVStart.x);
		float signY = Mathf.Sign(targetUVEnd.y - targetUVStart.y);
		
		MasterDatabase db = MasterData.GetDatabase();
		BitmapFontData fontData = db.GetBitmapFontData(fontTexture.name); 
		
		// Glyphs are scaled so one font line fills the box height. E.g. a box height of 0.05 in a
		// 1024 target is 51.2 pixels, and with LineHeight 64 pixScale is 0.8.
		float toBePixelHeight  = deltaY * targetTexSize;
		float pixScale = toBePixelHeight / fontData.LineHeight;
		
		float totalFlatLength = 0f;
		int textLength = text.Length;
		// Sums each glyph's scaled advance in UV units to get the text's natural width.
		for(int iter = 0; iter < textLength; ++iter)
		{
			BitmapGlyphData bg = db.GetBitmapGlyphData(fontTexture.name, text[iter]);
			
			totalFlatLength = totalFlatLength 
				+ ( pixScale * bg.AdvancePixels * targetTexel );
		}
		
		Vector2 cursorStart = targetUVStart;
		
		float idealTotalTexelWidth = 1f;

		// shift cursor start x position
		if (totalFlatLength < deltaX)
		{
			// Text that fits is centred at its natural width. E.g. box x 0.2..0.4 and text width
			// 0.1 start the cursor at 0.25.
			float centerX = ( targetUVEnd.x + targetUVStart.x ) * (0.5f)  ;
			cursorStart.x = centerX - totalFlatLength * 0.5f * signX;
		}
		else
		{
			
			// Text that is too wide keeps its start and is squeezed horizontally; a box width of
			// 0.1 and text width of 0.125 give a factor of 0.8. Height is never squeezed.
			idealTotalTexelWidth = deltaX / totalFlatLength;
			
		}
		
		// UV distance per font pixel, horizontally (including squeeze and direction) and
		// vertically.
		float pixelTexelRatio = pixScale * signX * targetTexel * idealTotalTexelWidth;
		float pixelTexelRatioH = pixScale * signY * targetTexel;
		
		for(int nFont = 0; nFont < textLength; ++nFont)
		{
			BitmapGlyphData bg = db.GetBitmapGlyphData(fontTexture.name, text[nFont]);

			
			Vector2 UVmin = new Vector2 (bg.X, ( 1f - (bg.Y) ) ); // FIX - using y_offset			
			Vector2 UVmax = new Vector2 (bg.X + bg.Width,  ( 1f - (bg.Y + bg.Height) ) ); // FIX - using y_offset + height
			
			// Glyph X and Width are fractions of the font texture, so multiplying by its width
			// gives font pixels before conversion to UV.
			float charVerticalWidthPixel = bg.Width * fontTexture.width * pixelTexelRatio;
			
			
			Vector2 cursor = cursorStart;
			cursor.x = cursor.x + bg.OffsetPixels.x * pixelTexelRatio ;
			cursor.y = cursor.y + bg.OffsetPixels.y * pixelTexelRatioH ; // FIX - Adding back bearing when positioning characters
			Vector2 vertexA = cursor;
			// Each glyph quad spans from the bearing-offset cursor to the box's end edge in y. The
			// ×2 − 1 below turns 0..1 UV into -1..1 clip space.
			Vector2 vertexB = new Vector2 (cursor.x + charVerticalWidthPixel, targetUVEnd.y);
			
			MeshUtility.DrawGLQuad(
				vertexA * (2f) - Vector2.one, 
				vertexB * (2f) - Vector2.one, 
				UVmin, 
				UVmax, 
				transparentSSMat, 
				fontTexture);
			
			// The cursor advances by the glyph's advance rather than its drawn width, so spacing
			// follows the font metrics.
			float verticalWidthPixel = bg.AdvancePixels * pixelTexelRatio ;
			cursorStart.x = cursorStart.x + verticalWidthPixel;
		}
	}
}
