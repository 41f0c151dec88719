/*
 * Wraps a scanned document and presents a new page list in which wide booklet images are cut into
 * two halves and reordered so that nested sheets read in sequence. The constructor picks one of
 * two ordering passes. Each pass walks the source pages, decides per page whether to cut it, saves
 * the halves to temporary TIFF files through SplitHorizontal and may drop cover pages of each run
 * of cut pages. The constructor then renumbers sheets across the batch through a shared counter,
 * optionally removes halves whose stored blank level is low enough, and numbers the remaining
 * pages from 1. Index data comes from the wrapped document, pages from the new list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Kofax.Eclipse.Base;
using GALRANIA.Common;

namespace CB_BookletSplitter
{
class SplitDocument : IDocument
{
  /// <summary>
  /// Source document; identity and index data are passed through to it.
  /// </summary>
  readonly IDocument m_Document;
  /// <summary>
  /// Resulting page list in output order; built by the ordering passes and then filtered and
  /// renumbered in the constructor.
  /// </summary>
  readonly List<Page> m_Page;
  /// <summary>
  /// Sheet number of the last source page processed; a cut page whose sheet differs from it stores
  /// its two halves in swapped order. Starts at -1, so the first cut page is swapped unless its
  /// sheet number is -1.
  /// </summary>
  int        m_SheetNumber;

  /// <summary>
  /// Per-half flags for SplitHorizontal telling whether to write a blank-level file next to each of
  /// the two halves.
  /// </summary>
  readonly bool[] m_DontSaveDeleteInfo = new bool[]{ false, false };
  readonly bool[] m_SaveDeleteInfo = new bool[]{ true, true };

  /// <summary>
  /// Builds m_Page completely before returning; firstOfBatch and batchSheetNumber belong to the
  /// caller and are updated here so they carry across the documents of a batch.
  /// </summary>
  internal SplitDocument(ref bool firstOfBatch, ref int batchSheetNumber, IDocument document, SplitterSettings.SelectionType imageSelection, string imageList, bool ofSize, SizeF minimumCm, SizeF maximumCm, bool ofResolution, int resolution, bool insertNext, bool insertBeforeMiddle, bool activated, bool[] dropCover, bool deleteBlanks, int blankLevel)
  {
    bool firstOfDoc = true;
    m_Document = document;
    m_Page = new List<Page>();
    m_SheetNumber = -1;
    List<int> selectedImages = null;
    // selectedImages is only built for List selection and stays null otherwise; the per-page
    // checks only read it when the selection is List. A list that fails to evaluate selects no
    // image at all.
    if (SplitterSettings.SelectionType.List == imageSelection) {
      try {
        selectedImages = NumberList.Evaluate(imageList, document.PageCount);
      } catch (InvalidListException) {
        selectedImages = new List<int>();
      }
    }
    if (insertNext && insertBeforeMiddle) {
      SplitInsertBeforeMiddle(ref firstOfBatch, document, imageSelection, ofSize, minimumCm, maximumCm, ofResolution, resolution, activated, dropCover, deleteBlanks, firstOfDoc, selectedImages);
    } else {
      Split(ref firstOfBatch, document, imageSelection, ofSize, minimumCm, maximumCm, ofResolution, resolution, insertNext, insertBeforeMiddle, activated, dropCover, deleteBlanks, firstOfDoc, selectedImages);
    }
    // Gives every source sheet a fresh batch sheet number, but lets at most two consecutive
    // entries share one: a new source sheet or a third entry starts the next number. Example:
    // source sheet numbers 5, 5, 5, 6 with batchSheetNumber 10 become 11, 11, 12, 13.
    int currentSheetNumber = -1;
    int subSheetNumber = 0;
    foreach (Page page in m_Page) {
      if (currentSheetNumber != page.SheetNumber || 2 <= subSheetNumber) {
        currentSheetNumber = page.SheetNumber;
        subSheetNumber = 1;
        page.SheetNumber = ++batchSheetNumber;
      } else {
        ++subSheetNumber;
        page.SheetNumber = batchSheetNumber;
      }
    }
    // Only cut halves are checked, since only they get a .txt file from SplitHorizontal when
    // deleteBlanks is set. The first line is read as a number and rounded half up; e.g. 19.6
    // becomes 20, so with blankLevel 20 that half is dropped.
    if (deleteBlanks) {
      List<Page> page = new List<Page>();
      foreach (Page p in m_Page) {
        bool deleteThis = false;
        if (p.Split) {
          string fileName = p.OutputFileName + ".txt";
          using (StreamReader reader = new StreamReader(fileName)) {
            deleteThis = blankLevel >= (int)(Convert.ToDouble(reader.ReadLine()) + 0.5);
          }
        }
        if (!deleteThis) {
          page.Add(p);
        }
      }
      m_Page = page;
    }
    // Numbers run 1..Count after deletions, matching the 1-based GetPage.
    for (int pageNumber = 1; pageNumber <= m_Page.Count; ++pageNumber) {
      m_Page[pageNumber - 1].Number = pageNumber;
    }
  }

  /// <summary>
  /// Ordering pass used unless insertNext and insertBeforeMiddle are both set. A run of consecutive
  /// cut pages forms one book: the first cut page's halves go to the list end and each following
  /// cut page's halves are inserted between the previous halves. For example, cut pages P and Q
  /// give P0, Q0, Q1, P1. After a cut page, newPagePosition points at the second half of the
  /// innermost sheet.
  /// </summary>
  void Split(ref bool firstOfBatch, IDocument document, SplitterSettings.SelectionType imageSelection, bool ofSize, SizeF minimumCm, SizeF maximumCm, bool ofResolution, int resolution, bool insertNext, bool insertBeforeMiddle, bool activated, bool[] dropCover, bool deleteBlanks, bool firstOfDoc, List<int> selectedImages)
  {
    int newPagePosition = 0;
    // List index where the current run of cut pages begins, or -1 when no run is open.
    int firstOfLastBook = -1;
    bool splittedBefore = false;
    for (int pageNumber = 1; pageNumber <= document.PageCount; ++pageNumber) {
      IPage page = document.GetPage(pageNumber);
      // Every page is opened here, selected or not, and its bitmap is released at the end of the
      // iteration.
      Tiff tif = new Tiff(page.OutputFileName);
      bool cutThis = false;
      // FirstBook selects pages only until the first run of cut pages has ended, which clears
      // firstOfDoc.
      if (SplitterSettings.SelectionType.All == imageSelection || (SplitterSettings.SelectionType.FirstBook == imageSelection && firstOfDoc) || (SplitterSettings.SelectionType.List == imageSelection && selectedImages.Contains(pageNumber))) {
        // Images no wider than 6.5024 cm are never cut. The size range check, with both bounds
        // inclusive, and the exact resolution check can only narrow the decision further.
        if (6.5024 < tif.SizeCm.Width) {
          cutThis = true;
          if (ofSize) {
            cutThis = (minimumCm.Height <= tif.SizeCm.Height && tif.SizeCm.Height <= maximumCm.Height && minimumCm.Width <= tif.SizeCm.Width && tif.SizeCm.Width <= maximumCm.Width);
          }
          if (cutThis) {
            if (ofResolution) {
              cutThis = (resolution == tif.Resolution);
            }
          }
        }
      }
      // An uncut page closes any open book. Its cover pages are dropped first, and newPagePosition
      // is reduced by the removals that lay before it.
      if (!cutThis) {
        newPagePosition -= DeleteCoverPagesOfLastBook(firstOfLastBook, dropCover);
        if (-1 != firstOfLastBook) {
          firstOfDoc = false;
          firstOfLastBook = -1;
        }
        m_SheetNumber = page.SheetNumber;
        // With insertNext, an uncut page following a book goes between that book's middle halves
        // and further uncut pages follow it; otherwise it is appended and the position moves to
        // the end.
        if (insertNext) {
          m_Page.Insert(newPagePosition++, new Page(page.Number, false, page.SheetNumber, page.CreationDateTime, page.OutputFileName, PageProperties(page)));
        } else {
          m_Page.Add(new Page(page.Number, false, page.SheetNumber, page.CreationDateTime, page.OutputFileName, PageProperties(page)));
          newPagePosition = m_Page.Count;
        }
      } else {
        firstOfBatch = false;
        // Only the first page of a run starts at the list end; later cut pages nest inside the
        // previous one.
        if (!splittedBefore) {
          newPagePosition = m_Page.Count;
        }
        if (-1 == firstOfLastBook) {
          firstOfLastBook = m_Page.Count;
        }
        // A page on a new sheet stores segment 1 first and segment 0 second; a following page with
        // the same sheet number keeps segment order.
        bool swapOutput = m_SheetNumber != page.SheetNumber;
        m_SheetNumber = page.SheetNumber;
        string[] outputFileName = new string[2];
        for (int no = 0; no < outputFileName.Length; ++no) {
          outputFileName[no] = TempDirectory.NewShortFileName(".tif");
        }
        // Halves are stamped when not activated, and blank-level files are written only when
        // blanks are to be deleted.
        SplitHorizontal(tif, !activated, outputFileName, deleteBlanks ? m_SaveDeleteInfo : m_DontSaveDeleteInfo);
        m_Page.Insert(newPagePosition++, new Page(page.Number, true, page.SheetNumber, page.CreationDateTime, swapOutput ? outputFileName[1] : outputFileName[0], PageProperties(page)));
        m_Page.Insert(newPagePosition, new Page(page.Number, true, page.SheetNumber, page.CreationDateTime, swapOutput ? outputFileName[0] : outputFileName[1], PageProperties(page)));
      }
      tif.DisposeBitmap();
      splittedBefore = cutThis;
    }
    // Closes a book still open at the end of the document; the returned count is not needed
    // because nothing is inserted after this.
    DeleteCoverPagesOfLastBook(firstOfLastBook, dropCover);
  }

  /// <summary>
  /// Ordering pass for insertNext together with insertBeforeMiddle: every page, cut or not, is
  /// inserted at firstOfNextBook, so uncut pages land just before the second half of the latest cut
  /// page. Example: U, P, Q, R with P and Q cut gives U, P0, Q0, R, Q1, P1. firstOfDoc is never
  /// cleared here, so FirstBook selects every page, and everything from the first cut page to the
  /// end is one book for cover removal.
  /// </summary>
  void SplitInsertBeforeMiddle(ref bool firstOfBatch, IDocument document, SplitterSettings.SelectionType imageSelection, bool ofSize, SizeF minimumCm, SizeF maximumCm, bool ofResolution, int resolution, bool activated, bool[] dropCover, bool deleteBlanks, bool firstOfDoc, List<int> selectedImages)
  {
    int firstOfNextBook = 0;
    int firstOfLastBook = -1;
    for (int pageNumber = 1; pageNumber <= document.PageCount; ++pageNumber) {
      IPage page = document.GetPage(pageNumber);
      Tiff tif = null;
      bool cutThis = false;
      if (SplitterSettings.SelectionType.All == imageSelection || (SplitterSettings.SelectionType.FirstBook == imageSelection && firstOfDoc) || (SplitterSettings.SelectionType.List == imageSelection && selectedImages.Contains(pageNumber))) {
        // Only selected pages are opened, so tif stays null for the others and is released only
        // when it was opened.
        tif = new Tiff(page.OutputFileName);
        if (6.5024 < tif.SizeCm.Width) {
          cutThis = true;
          if (ofSize) {
            cutThis = (minimumCm.Height <= tif.SizeCm.Height && tif.SizeCm.Height <= maximumCm.Height && minimumCm.Width <= tif.SizeCm.Width && tif.SizeCm.Width <= maximumCm.Width);
          }
          if (cutThis) {
            if (ofResolution) {
              cutThis = (resolution == tif.Resolution);
            }
          }
        }
      }
      if (!cutThis) {
        m_SheetNumber = page.SheetNumber;
        m_Page.Insert(firstOfNextBook++, new Page(page.Number, false, page.SheetNumber, page.CreationDateTime, page.OutputFileName, PageProperties(page)));
      } else {
        firstOfBatch = false;
        if (-1 == firstOfLastBook) {
          firstOfLastBook = m_Page.Count;
        }
        bool swapOutput = m_SheetNumber != page.SheetNumber;
        m_SheetNumber = page.SheetNumber;
        string[] outputFileName = new string[2];
        for (int no = 0; no < outputFileName.Length; ++no) {
          outputFileName[no] = TempDirectory.NewShortFileName(".tif");
        }
        SplitHorizontal(tif, !activated, outputFileName, deleteBlanks ? m_SaveDeleteInfo : m_DontSaveDeleteInfo);
        m_Page.Insert(firstOfNextBook++, new Page(page.Number, true, page.SheetNumber, page.CreationDateTime, swapOutput ? outputFileName[1] : outputFileName[0], PageProperties(page)));
        m_Page.Insert(firstOfNextBook, new Page(page.Number, true, page.SheetNumber, page.CreationDateTime, swapOutput ? outputFileName[0] : outputFileName[1], PageProperties(page)));
      }
      if (tif != null) {
        tif.DisposeBitmap();
      }
    }
    DeleteCoverPagesOfLastBook(firstOfLastBook, dropCover);
  }

  /// <summary>
  /// Cuts tif's bitmap into as many segments as there are file names and saves segment i to
  /// fileName[i], skipping null or empty names. Each segment's blank level is appended to a .txt
  /// file beside it before any stamp is applied. A non-empty description becomes "Part i/n of ..."
  /// built from the text captured before the loop, so prefixes do not pile up. The original bitmap
  /// is disposed once tif holds a segment instead.
  /// </summary>
  static void SplitHorizontal(Tiff tif, bool stamp, string[] fileName, bool[] saveDeleteInfo)
  {
    Bitmap bitmapIn = tif.Bitmap;
    string description = tif.Description;
    int noOfSegments = fileName.Length;
    for (int segment = 0; segment < noOfSegments; ++segment) {
      if (!string.IsNullOrEmpty(fileName[segment])) {
        tif.SetBitmap(bitmapIn.HorizontalSegment(0.0f, 0.0f, 0.0f, 0.0f, noOfSegments, segment, 0.0f), bitmapIn != tif.Bitmap);
        if (saveDeleteInfo[segment]) {
          using (StreamWriter writer = File.AppendText(fileName[segment] + ".txt")) {
            writer.WriteLine(tif.Bitmap.BlankLevel());
          }
        }
        if (stamp) {
          tif.Bitmap = tif.Bitmap.Stamp();
        }
        if (!string.IsNullOrEmpty(description)) {
          tif.Description = string.Format("Part {0}/{1} of {2}", segment + 1, noOfSegments, description);
        }
        tif.Save(fileName[segment]);
      }
    }
    if (bitmapIn != tif.Bitmap) {
      bitmapIn.Dispose();
    }
  }

  /// <summary>
  /// Returns the page's own properties when it exposes them, otherwise a new empty dictionary.
  /// </summary>
  static IDictionary<string, string> PageProperties(IPage page)
  {
    IPageEx ex = page as IPageEx;
    if (ex != null) {
      return ex.Properties;
    }
    return new Dictionary<string, string>();
  }

  /// <summary>
  /// Thread entry: loads the TIFF named in the ThreadParams, splits and saves it through
  /// SplitHorizontal, and removes itself from the thread list in every case, also when splitting
  /// throws.
  /// </summary>
  static void ThreadProc(object param)
  {
    ThreadParams par = param as ThreadParams;
    try {
      Tiff tiff = new Tiff(par.SourceFileName);
      SplitHorizontal(tiff, par.Stamp, par.FileName, par.SaveDeleteInfo);
      tiff.DisposeBitmap();
    } finally {
      if (par.ThreadList != null) {
        par.ThreadList.Remove();
      }
    }
  }

  /// <summary>
  /// Drops selected cover pages of a book running from firstOfBook to the list end: dropCover[0] is
  /// the first entry, [1] the second, [2] the second to last and [3] the last. Entries 1 and 2 are
  /// only considered when the book has more than two entries and its first two share a sheet
  /// number. Removal runs from the end backwards so the remaining indices stay valid. Returns how
  /// many removed entries lay at firstOfBook or firstOfBook+1.
  /// </summary>
  int DeleteCoverPagesOfLastBook(int firstOfBook, bool[] dropCover)
  {
    int deleted = 0;
    if (-1 != firstOfBook) {
      int lastOfBook = m_Page.Count;
      bool withPageBeforeCover3 = lastOfBook - firstOfBook > 2 ? m_Page[firstOfBook].SheetNumber == m_Page[firstOfBook + 1].SheetNumber : false;
      if (dropCover[3]) {
        m_Page.RemoveAt(lastOfBook - 1);
      }
      if (withPageBeforeCover3) {
        if (dropCover[2]) {
          m_Page.RemoveAt(lastOfBook - 2);
        }
        if (dropCover[1]) {
          m_Page.RemoveAt(firstOfBook + 1);
          ++deleted;
        }
      }
      if (dropCover[0]) {
        m_Page.RemoveAt(firstOfBook);
        ++deleted;
      }
    }
    return deleted;
  }

  /// <summary>
  /// Identity and index data pass through to the wrapped document; page count and pages come from
  /// the split list, with GetPage taking a 1-based number.
  /// </summary>
  public int Number { get { return m_Document.Number; } }
  public System.DateTime CreationDateTime { get { return m_Document.CreationDateTime; } }
  public int IndexDataCount { get { return m_Document.IndexDataCount; } }
  public Guid GetIndexDataId(int position)
    { return m_Document.GetIndexDataId(position); }
  public string GetIndexDataLabel(int position)
    { return m_Document.GetIndexDataLabel(position); }
  public string GetIndexDataValue(int position)
    { return m_Document.GetIndexDataValue(position); }
  public string GetIndexDataValue(string label)
    { return m_Document.GetIndexDataValue(label); }
  public int PageCount { get { return m_Page.Count; } }
  public IPage GetPage(int pageNumber)
    { return m_Page[pageNumber - 1]; }
}
}
