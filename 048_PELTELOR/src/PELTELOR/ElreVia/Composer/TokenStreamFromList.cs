/*
 * Feeds a fixed token list to a parser one token at a time; Peek and Consume throw once the list
 * is exhausted. CurrentLine and CurrentColumn give the next token's position, and after the end
 * the position of the last consumed token.
 */
using System;
using System.Collections.Generic;

//DOC: Analyzes a module's composition

namespace PELTELOR.ElreVia.Composer {

// ===== TokenStreamFromList =====

// simple implementation of interface ITokenStream, backed by a list of tokens
class TokenStreamFromList : ITokenStream {
  private IList<IMToken> m_toks;
  private int m_idx;
  private int m_iLine;
  private int m_iCol;
  
  public TokenStreamFromList(IList<IMToken> toks) {
    if (toks == null)
      throw new ArgumentNullException("TokenStreamFromList");
    
    m_toks = toks;
    m_idx = 0;
    m_iLine = 0;
    m_iCol = -1;
  }

  public bool HasToken { 
    get { 
      return m_idx < m_toks.Count;
    } 
  }

  public IMToken Peek() { 
    if (!HasToken)
      throw new InvalidOperationException("Peek()");
    return m_toks[m_idx];
  }
  
  public void Consume() { 
    if (!HasToken)
      throw new InvalidOperationException("Consume()");
    // The position is saved before advancing so it stays available after the last token.
    m_iLine = Peek().Pos.Line;
    m_iCol = Peek().Pos.Column;
    m_idx++;
  }

  public int CurrentLine {
    get {
      if (!HasToken)
        return m_iLine;
      return Peek().Pos.Line;
    }
  }

  public int CurrentColumn {
    get {
      if (!HasToken)
        return m_iCol;
      return Peek().Pos.Column;
    }
  }
}

} // namespace PELTELOR.ElreVia.Composer
