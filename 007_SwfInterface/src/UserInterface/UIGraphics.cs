/*
 * Draws a filled pie wedge into a Sprite used as a mask, so that only the given fraction of a
 * circle over the masked object shows. The mask is reused when it is already a Sprite and replaced
 * otherwise, and its graphics are redrawn from scratch on each call.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;

namespace UserInterface
{
  public static class UIGraphics
  {
    public static void DrawCircleProgress( DisplayObject masked, float percentage, float startDegree = -90, float padding = 2 )
    {
      if ( masked == null )
        return;

      percentage = GameMath.Clamp( percentage, 0, 1 );

      var Mask = masked.Mask as Sprite;
      if ( Mask == null )
      {
        // A mask that is not a Sprite is detached and replaced by a new Sprite in masked's parent
        // at the same position, so masked.Parent must be set.
        if ( masked.Mask != null )
        {
          masked.Mask.Parent?.RemoveChild( masked.Mask );
        }

        Mask = new Sprite();
        masked.Parent.AddChild( Mask );
        Mask.X = masked.X;
        Mask.Y = masked.Y;
        masked.Mask = Mask;
      }

      Mask.Graphics.Clear();
      Mask.Graphics.BeginFill( 0x00000000 );

      var loops     = 10;
      var NomRadius = masked.Width * 0.5f + padding;
      Mask.Graphics.LineTo( 0, 0 );
      // Eleven points, i from 0 to 10, are spaced evenly over the swept angle, so the arc is drawn
      // as ten chords. Percentage 0.25 with startDegree -90 steps from -90 to 0 degrees in
      // 9-degree steps.
      for ( var i = 0; i <= loops; ++i )
      {
        var degree = ( 360.0f * percentage * ( float )i / ( float )loops ) + startDegree;

        var angle = degree * Math.PI / 180;

        var x = NomRadius * ( float )Math.Cos( angle );
        var y = NomRadius * ( float )Math.Sin( angle );
        Mask.Graphics.LineTo( x, y );
      }

      Mask.Graphics.LineTo( 0, 0 );
      Mask.Graphics.EndFill();

      Mask.MouseEnabled     = false;
      Mask.MouseChildren    = false;
    }
  }
}
