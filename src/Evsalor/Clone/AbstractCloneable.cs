using System;

namespace Evsalor.Clone
{
	/// <summary>
	/// <p><b>Clone "Shallow Copy" & "Member Copy Clone" & "Smart Clone Usage"</b></p>
	/// <blockquote>
	/// <code>
	/// class ConcreteCloneable : AbstractCloneable
	/// {
	/// 	protected override void SmartClone(AbstractCloneable clone)
	/// 	{
	///			 ConcreteCloneable _clone = (ConcreteCloneable)clone;
	///			 _clone.cloneList = cloneList.Clone(); // Member List Copy
	///			 _clone.target = (Target)target.Clone();	// Member Object Copy
	/// 	}
	/// }
	/// </code>
	/// </blockquote>
	/// </summary>
	public abstract class AbstractCloneable : ICloneable
	{
		/// <summary>
		/// <p><b>AbstractCloneable Clone Method(Template Method)</b></p>
		/// <p>Perform Smart Clone.</p>
		/// <para>This is a "shallow copy". If there are member variables that should not be shared between
		/// the cloned object, include those in the "SmartClone" function.</para>
		/// <para><b>Runtime Type of Clone are SAME with "THIS"</b></para>
		/// </summary>
		/// <example>
		/// <code>
		/// ConcreteCloneable cc = new ConcreteCloneable( );
		/// ConcreteCloneable clone = (ConcreteCloneable) cc.Clone( );
		/// </code>
		/// </example>
		/// <returns>Clone of Concrete Cloneable.</returns>
		public object Clone()
		{
			// MemberwiseClone keeps the runtime type of this, so a subclass gets a clone of its
			// own type without overriding Clone. At this point every field is copied by reference.
			AbstractCloneable clone = (AbstractCloneable)MemberwiseClone();
			// SmartClone runs on the already copied object, so an override only replaces the
			// fields that must not be shared. The base version leaves the shallow copy as it is.
			SmartClone(clone);
			return clone;
		}

		/// <summary>
		/// <p><b>SubClass Can Do Special Clone Implements Permitted ORDER.</b></p>
		/// </summary>
		/// <param name="clone">Result of MemberwiseClone</param>
		/// <example>
		/// <code>
		/// class ConcreteCloneable : AbstractCloneable
		/// {
		/// 	protected override void SmartClone(AbstractCloneable clone)
		/// 	{
		///			 ConcreteCloneable _clone = (ConcreteCloneable)clone;
		///			 _clone.cloneList = cloneList.Clone(); // Member List Copy
		///			 _clone.target = (Target)target.Clone();	// Member Object Copy
		/// 	}
		/// }
		/// </code>
		/// </example>
		protected virtual void SmartClone(AbstractCloneable clone)
		{
			// Cloneable Subclass Override...
		}
	}
}
