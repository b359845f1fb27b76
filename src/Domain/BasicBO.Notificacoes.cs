/*
 * Lets business objects notify property changes through many protected aliases. Each alias takes a
 * name string, a compile-time expression or a dynamic member-read lambda, turns it into a property
 * name and passes that name to notify. Bibliotecas.Nome extracts names from expressions, and the
 * nested NomeDaPropriedade extracts them from dynamic lambdas. FlushLazyAttribute clears the
 * cached field behind a read-only property before notifying. loadedProperties is a lazily created
 * set of int codes that notifies on each Add. The one alias that bypasses notify is the
 * RaisePropertyChanged overload that takes PropertyChangedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using Constants.VO;
using Domain.Obrigacoes;

namespace Domain
{
    /// <summary>
    /// Os nomes pelos quais os BOs notificam a alteração de uma propriedade; todos levam a <see cref="notify"/>.
    /// </summary>
    public abstract partial class BasicBO
    {
        /// <summary>
        /// Backing field for loadedProperties. It stays null until that property is first read.
        /// </summary>
        private PropriedadesCarregadas propriedadesCarregadas;

        /// <summary>Nomes das propriedades (ver <see cref="JsonResumoVO"/>), também acessível como <c>XxxBO.jr</c>.</summary>
        protected class jr : JsonResumoVO
        {
        }

        /// <summary>
        /// Takes the name from the expression tree, so () =&gt; Quantidade notifies "Quantidade",
        /// and renaming the property also changes the name passed.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propriedade) => notify(Bibliotecas.Nome(propriedade));
        /// <summary>
        /// Runs the lambda against a NomeDaPropriedade proxy, so p =&gt; p.Quantidade yields
        /// "Quantidade" without any real object being read.
        /// </summary>
        protected void OnPropertyChanged(Func<dynamic, object> propriedade) => notify(NomeDaPropriedade.De(propriedade));
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            // Names are notified in array order. An empty array notifies nothing.
            foreach (string propertyName in propertyNames)
                notify(propertyName);
        }
        protected void onPropertyChanged(params string[] propertyNames) => OnPropertyChanged(propertyNames);
        protected void onpropertychanged(string propertyName) => notify(propertyName);
        protected void ln(string propertyName) => notify(propertyName);
        protected void ln<T>(Expression<Func<T>> propriedade) => notify(Bibliotecas.Nome(propriedade));
        protected void RaisePropertyChanged(string propertyName) => notify(propertyName);
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propriedade) => notify(Bibliotecas.Nome(propriedade));
        /// <summary>
        /// Unlike the other aliases, this overload skips notify and raises PropertyChanged itself
        /// with the caller's arguments. The ?. call does nothing when no handler is attached.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
        /// <summary>
        /// Each string alias from here down forwards its argument unchanged to notify, so they are
        /// interchangeable.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName) => notify(propertyName);
        protected void NotifyPropertyChange(string propertyName) => notify(propertyName);
        protected void Foi(string propertyName) => notify(propertyName);
        protected void Notifica(string propertyName) => notify(propertyName);
        protected void Notify(string propertyName) => notify(propertyName);
        protected void N(string propertyName) => notify(propertyName);
        protected void Changed(string propertyName) => notify(propertyName);
        protected void Update(string propertyName) => notify(propertyName);
        protected void NotificaAlteracao(string propertyName) => notify(propertyName);
        protected void NotificaAlteracao(Func<dynamic, object> propriedade) => notify(NomeDaPropriedade.De(propriedade));
        protected void NotifiqueDaMudancaPara(string propertyName) => notify(propertyName);
        protected void NotifiquePropertyChanged(string propertyName) => notify(propertyName);
        protected void InformaModificacao(string propertyName) => notify(propertyName);
        protected void LoggedPropertyChanged(string propertyName) => notify(propertyName);
        protected void LegacyNotifyPropertyChanged(string propertyName) => notify(propertyName);
        protected void FirePropertyChanged(string propertyName) => notify(propertyName);
        protected void RegistrarMudanca(string propertyName) => notify(propertyName);
        protected void SinalizaPropriedadeAlterada(string propertyName) => notify(propertyName);
        protected void PropertieHasChanged(string propertyName) => notify(propertyName);
        protected void PropertyHasChanged(string propertyName) => notify(propertyName);
        protected void PropertyChanges(string propertyName) => notify(propertyName);
        protected void NotificaPropriedadeAlterada(string propertyName) => notify(propertyName);
        protected void MarcaAlteracao(string propertyName) => notify(propertyName);
        protected void MarkProperty(string propertyName) => notify(propertyName);
        protected void DoPropertyChanged(string propertyName) => notify(propertyName);
        protected void SendPropertyChanged(string propertyName) => notify(propertyName);
        protected void AoAlterarPropriedadeNotifique(string propertyName) => notify(propertyName);
        protected void alterado(string propertyName) => notify(propertyName);
        protected void notifyChanged(string propertyName) => notify(propertyName);

        /// <summary>
        /// Descarta o valor já carregado de um atributo preguiçoso (propriedade só de leitura com campo
        /// <c>nomeDaPropriedade</c>), para que seja consultado de novo, e notifica a alteração.
        /// </summary>
        protected void FlushLazyAttribute(string propertyName)
        {
            PropertyInfo propriedade = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Only read-only properties are treated as lazy. For a writable or unknown name no
            // field is touched, but notify below still runs.
            if (propriedade != null && !propriedade.CanWrite)
            {
                // The field name is the property name with its first letter lowered. For example,
                // ItensDaNota becomes itensDaNota.
                string nomeDoCampo = char.ToLowerInvariant(propertyName[0]) + propertyName.Substring(1);
                // Walks from the runtime type up through its base types, because GetField on a
                // derived type does not return a private field declared in a base class.
                // DeclaredOnly limits each step to that type's own fields.
                for (Type tipo = GetType(); tipo != null; tipo = tipo.BaseType)
                {
                    FieldInfo campo = tipo.GetField(nomeDoCampo, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    if (campo == null)
                        continue;
                    // Only a reference-typed field is reset to null. A value-typed field keeps its
                    // value, and the loop still stops at the first type that declares the name.
                    if (!campo.FieldType.IsValueType)
                        campo.SetValue(this, null);
                    break;
                }
            }
            notify(propertyName);
        }

        /// <summary>Propriedades já carregadas (valores de <see cref="ObrigacoesAgendadasBOLoaded"/>); incluir uma notifica a sua alteração.</summary>
        protected PropriedadesCarregadas loadedProperties => propriedadesCarregadas ?? (propriedadesCarregadas = new PropriedadesCarregadas(this));

        /// <summary>
        /// Add is hidden with new, not overridden. Only calls made through a
        /// PropriedadesCarregadas-typed reference, such as the one loadedProperties returns,
        /// notify. Calls through HashSet&lt;int&gt; or ISet&lt;int&gt; reach the base Add without
        /// notifying.
        /// </summary>
        protected sealed class PropriedadesCarregadas : HashSet<int>
        {
            private readonly BasicBO bo;

            public PropriedadesCarregadas(BasicBO bo)
            {
                this.bo = bo;
            }

            public new bool Add(int propriedade)
            {
                // Notifies before inserting, even when the code is already present and base.Add
                // returns false. The int is cast to ObrigacoesAgendadasBOLoaded and named by
                // ToString, so a value with no matching enum member is notified as its decimal
                // digits.
                bo.notify(((ObrigacoesAgendadasBOLoaded)propriedade).ToString());
                return base.Add(propriedade);
            }
        }

        /// <summary>Obtém o nome da propriedade lida por <c>p =&gt; p.Propriedade</c>.</summary>
        private sealed class NomeDaPropriedade : DynamicObject
        {
            /// <summary>
            /// Casts the lambda's result to string, so only a direct member read works. p =&gt;
            /// p.A.B would look up B on the returned string "A" and fail at run time.
            /// </summary>
            public static string De(Func<dynamic, object> propriedade) => (string)propriedade(new NomeDaPropriedade());

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                // Answers every member read with that member's own name, so no real property is
                // consulted.
                result = binder.Name;
                return true;
            }
        }
    }
}
