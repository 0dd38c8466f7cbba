/*
 * Shows one image file full-page on the given background colour. A single tap removes the page, a
 * double tap steps the zoom, and panning moves the image. The zoom and pan handlers share the
 * scale and the last resting offset.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite.Net;

namespace DalmeTro
{
  public partial class ImagePage : ContentPage
  {
    /// <summary>
    /// x and y hold the translation where the last pan ended, so each new drag continues from
    /// there.
    /// </summary>
    double x, y, iImageInitialWidth, iImageInitialHeight;
    int iImageScale;

    public ImagePage(string ImageName, string DescriptionText, int index, int count, Color cBkColor)
    {
      InitializeComponent();

      iImageScale = 1;
      iImageInitialWidth = bigimage.Width;
      iImageInitialHeight = bigimage.Height;
      BackgroundColor = cBkColor;

      bigimage.Source = ImageSource.FromFile(ImageName);
    }

    void OnTapped(object sender, EventArgs e)
    {
      Navigation.RemovePage(this);
    }

    void OnDoubleTapped(object sender, EventArgs e)
    {
      ChangeImageSize();
    }

    public void ChangeImageSize()
    {
      // The post-increment tests the old value, so the scale cycles 1, 2, 3, 4, 5 and the step
      // from 5 returns to 1 and re-centres the image.
      if (iImageScale++ > 4)
      {
        iImageScale = 1;
        bigimage.TranslateTo(0.0, 0.0, 250, null);
      }

      bigimage.ScaleTo(iImageScale, 250, null);
    }

    void OnImagePanUpdated(object sender, PanUpdatedEventArgs e)
    {
      switch (e.StatusType)
      {
        case GestureStatus.Running:
          // The drag distance is multiplied by the current scale and added to the saved offset,
          // animating over 250 ms.
          bigimage.TranslateTo(x + (e.TotalX * iImageScale), y + (e.TotalY * iImageScale), 250, null);
          break;

        case GestureStatus.Completed:
          // Stores the translation the image actually reached, so the next pan starts from there.
          x = bigimage.TranslationX;
          y = bigimage.TranslationY;
          break;
      }
    }
  }
}
